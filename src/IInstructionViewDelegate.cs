public interface IInstructionViewDelegate
{
	/* Delegate methods
	 */
	void instructionsDone();
}
