/*
 * Base for raid UI groups; OnInit caches the RaidView for subclasses to use.
 */
namespace Creatures
{
    public class RaidViewUIGroup : UIBaseObject
    {
        protected RaidView _raidview;

        public override void OnInit()
        {
            _raidview = (RaidView)ContentsViewBase.GetView(ViewNo.GuildRaidView);
        }
    }
}
