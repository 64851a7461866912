/// <summary>
/// Receives the page number that a paged scroll reports as updated.
/// </summary>
public interface IPagedScrollDelegate {
	void pageUpdated (int page);
}
