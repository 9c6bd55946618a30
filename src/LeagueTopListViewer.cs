namespace Creatures
{
    /// <summary>
    /// "Top 100" tab of the PvP frame: the best hundred ranked players of all leagues, as the "My
    /// league" tab shows its league's.
    /// </summary>
    public class LeagueTopListViewer : LeagueMyListViewer
    {
        protected override int tabIndex { get { return 2; } }
    }
}
