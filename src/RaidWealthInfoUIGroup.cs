/*
 * Shows guild points, guild raid points and the owned count and portrait of a key creature in the
 * raid header. With no raid it uses the creature from TableInitData.GetRaidKeyBronze(1); otherwise
 * it uses the current raid's key creature. RefreshUI updates only the key count.
 */
using creatures;

namespace Creatures
{
    public class RaidWealthInfoUIGroup : RaidViewUIGroup
    {
        UILabel _labelAmountGP;
        UILabel _labelAmountRP;
        UILabel _labelAmountKey;

        UISprite _spriteIcon_Key;

        public override void OnInit()
        {
            base.OnInit(); 
            // Child indices 1 to 3 are used as the GP, RP and key labels and index 4 as the key
            // icon; all labels start at 0.
            _labelAmountGP = UI.GetUIChildList<UILabel>(gameObject)[1];
            _labelAmountRP = UI.GetUIChildList<UILabel>(gameObject)[2];
            _labelAmountKey = UI.GetUIChildList<UILabel>(gameObject)[3];
            _spriteIcon_Key = UI.GetUIChildList<UISprite>(gameObject)[4];

            _labelAmountGP.text = (0).ToString();
            _labelAmountRP.text = (0).ToString();
            _labelAmountKey.text = (0).ToString();
        }

        public override void OpenUI(bool isApplyOpenStyle = true)
        {
            _labelAmountGP.text = GSingleton<StorageUser>.instance.guildPoint.ToString();
            _labelAmountRP.text = GSingleton<StorageUser>.instance.guildRaidPoint.ToString();
            if (_raidview.curRaidData == null)
            {
                int keyCreatureTableID = TableInitData.GetRaidKeyBronze(1);
                _labelAmountKey.text = _raidview.RefreshKeyCreatureInfo(keyCreatureTableID).ToString();
                Util.ATLAS.ChangeAtlasWithSprite(_spriteIcon_Key, TableCreature.GetPotraitAtlasName(keyCreatureTableID),
                                                 TableCreature.GetPortraitName(keyCreatureTableID));
            }
            else
            {
                // NotOpened, and any state not listed, leaves the key count and icon as they were
                // last set.
                switch (_raidview.curRaidData.state)
                {
                    case Response.RaidInfo.RaidState.Summoning:
                    case Response.RaidInfo.RaidState.Battle:
                    case Response.RaidInfo.RaidState.CalculatingReward:
                        _labelAmountKey.text = _raidview.RefreshKeyCreatureInfo().ToString();
                        Util.ATLAS.ChangeAtlasWithSprite(_spriteIcon_Key, TableCreature.GetPotraitAtlasName(_raidview.curRaidData.keyCreatureTableID),
                                                         TableCreature.GetPortraitName(_raidview.curRaidData.keyCreatureTableID));
                        break;
                }
            }

            base.OpenUI(isApplyOpenStyle);
        }

        /// <summary>
        /// Updates only the key count; GP, RP and the icon keep their last OpenUI values, and the
        /// raid state is not checked.
        /// </summary>
        public override void RefreshUI()
        {
            if (_raidview.curRaidData == null)
            {
                int keyCreatureTableID = TableInitData.GetRaidKeyBronze(1);
                _labelAmountKey.text = _raidview.RefreshKeyCreatureInfo(keyCreatureTableID).ToString();
            }
            else
            {
                _labelAmountKey.text = _raidview.RefreshKeyCreatureInfo().ToString();
            }
        }
    }
}
