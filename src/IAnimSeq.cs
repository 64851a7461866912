/*
 * Describes an animation run as a coroutine, with its length reported by duration.
 */
using System.Collections;

public interface IAnimSeq
{
	IEnumerator show();
	float duration();
}
