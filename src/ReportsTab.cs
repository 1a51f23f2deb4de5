/*
 * A singleton tab that finds its own TabScrollController when it starts.
 */
using Call911.General;

public class ReportsTab : Singleton<ReportsTab>
{
	public TabScrollController tabController;

	private void Start()
	{
		this.tabController = base.GetComponent<TabScrollController>();
	}
}
