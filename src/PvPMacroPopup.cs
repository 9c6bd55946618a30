/*
 * Builds a PvP chat popup with two button pages, text macros and sprite macros, and sends the
 * chosen macro to the arena server. OnInitialize labels each button and binds it to SendChatMacro
 * with a macro number. Two toggles switch which page is visible; the first change callback of each
 * toggle is ignored. Closing the popup re-enables the player's skill-ready icon in the dungeon UI.
 */
using System.Collections.Generic;
using Creatures;

namespace Creatures
{
    public class PvPMacroPopup : PopupBase
    {
        #region [ SYSTEM ]

        enum Parts
        {
            MacroList = 1,
            SpriteList,
            SelectMacroButton,
            SelectSpriteButton,
        }

        enum OpenState
        {
            OpenMacro = 0,
            OpenSprite,
        }

        #endregion

        #region [ MEMBER ]

        UnityEngine.GameObject _macroListGObject;
        UnityEngine.GameObject _spriteListGObject;

        UIToggle _selectMacroToggle;
        UIToggle _selectSpriteToggle;

        /// <summary>
        /// Each flag starts false and is set by the first onChange call of its toggle, which that
        /// call otherwise ignores.
        /// </summary>
        bool _initializeMacroToggle;
        bool _initializeSpriteToggle;

        OpenState _openState;

        #endregion

        #region [ PROPERTY ]

        #endregion

        #region [ FUNCTION ]

        /// <summary>
        /// 초기화
        /// </summary>
        public override void OnInitialize()
        {
            _macroListGObject = GetPart<UnityEngine.GameObject>(Parts.MacroList);
            Dictionary<int, UIButton> macroButtonDic = UI.GetUIChildList<UIButton>(_macroListGObject);
            Dictionary<int, UIButton>.Enumerator macroListEnumerator = macroButtonDic.GetEnumerator();

            UIButton macroButton = null;
            UILabel macroLabel = null;
            EventDelegate onPressDelegate = null;
            // One counter numbers all buttons. Macro buttons take numbers from Greeting onward in
            // dictionary enumeration order, and sprite buttons continue after the last macro
            // number. For example, with 4 macro buttons the first sprite button gets Greeting + 4.
            PvpMacroChatType macroIndex = PvpMacroChatType.Greeting;

            while (macroListEnumerator.MoveNext())
            {
                KeyValuePair<int, UIButton> value = macroListEnumerator.Current;

                macroButton = value.Value;
                if (macroButton == null)
                {
                    continue;
                }

                // Assumes every macro button has a "00_Label" child with a UILabel; a missing one
                // throws.
                macroLabel = macroButton.transform.FindChild("00_Label").GetComponent<UILabel>();
                macroLabel.text = TablePvpChatMacro.GetChatMacroInfo((int)macroIndex);

                onPressDelegate = new EventDelegate(this, "SendChatMacro");
                onPressDelegate.parameters[0].value = macroIndex; // 매크로 인덱스
                EventDelegate.Add(macroButton.onClick, onPressDelegate);

                macroIndex = macroIndex + 1;
            }

            _spriteListGObject = GetPart<UnityEngine.GameObject>(Parts.SpriteList);
            Dictionary<int, UIButton> spriteButtonDic = UI.GetUIChildList<UIButton>(_spriteListGObject);
            Dictionary<int, UIButton>.Enumerator spriteListEnumerator = spriteButtonDic.GetEnumerator();

            UIButton spriteButton = null;
            UISprite spriteSpriteAni = null;
            UnityEngine.Transform spriteSpriteAniObject = null;

            // The sprite atlas is loaded once and shared by every sprite button. Each button's
            // sprite name comes from the macro table under that button's number.
            UnityEngine.GameObject tempSpriteAtlasGObject = (UnityEngine.GameObject)ResourceLoader.LoadResource(Util.Path.GetEffectNGUIPath(), Util.Path.GetEffectNGUIPrefabName("Launched_SpriteAniAtlas"));
            UIAtlas spriteAtlas = tempSpriteAtlasGObject.GetComponent<UIAtlas>();

            while (spriteListEnumerator.MoveNext())
            {
                spriteButton = spriteListEnumerator.Current.Value;
                if (spriteButton == null)
                {
                    continue;
                }

                // Sprite buttons without an animated sprite child are still bound and still use up
                // a number.
                spriteSpriteAniObject = spriteButton.transform.FindChild("00_SpriteAni");
                if(spriteSpriteAniObject != null)
                {
                    spriteSpriteAni = spriteSpriteAniObject.GetComponent<UISprite>();
                    if (spriteSpriteAni != null)
                    {
                        spriteSpriteAni.atlas = spriteAtlas;
                        spriteSpriteAni.spriteName = TablePvpChatMacro.GetChatMacroInfo((int)macroIndex);
                    }
                }

                onPressDelegate = new EventDelegate(this, "SendChatMacro");
                onPressDelegate.parameters[0].value = macroIndex; // 매크로 인덱스
                EventDelegate.Add(spriteButton.onClick, onPressDelegate);

                macroIndex = macroIndex + 1;
            }

            _selectMacroToggle = GetPart<UIToggle>(Parts.SelectMacroButton);
            _selectMacroToggle.startsActive = true;

            EventDelegate.Add(_selectMacroToggle.onChange, OpenMacroChat);
            _selectSpriteToggle = GetPart<UIToggle>(Parts.SelectSpriteButton);
            _selectSpriteToggle.startsActive = false;

            EventDelegate.Add(_selectSpriteToggle.onChange, OpenSpriteChat);

            // 스프라이트 채팅은 VNM, SEA에서만 사용 가능
            if (Creatures.CreaturesConfig.serviceNation != Creatures.ServiceNations.VNM && Creatures.CreaturesConfig.serviceNation != ServiceNations.SEA)
            {
                _selectSpriteToggle.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Popup열기.
        /// </summary>
        /// <param name="isIndependent"></param>
        public override void OpenPopup(bool isIndependent)
        {
            base.OpenPopup(isIndependent);
        }

        /// <summary>
        /// Popup닫기.
        /// </summary>
        public override void ClosePopup()
        {
            base.ClosePopup();

            GameHandler.dungeonUI.EnablePlayerSkillReadyIcon(true);
        }

        /// <summary>
        /// 매르로 채팅 열기.
        /// </summary>
        void OpenMacroChat()
        {
            // The first call only sets the flag and returns, leaving page visibility unchanged.
            if (_initializeMacroToggle == false)
            {
                _initializeMacroToggle = true;
                return;
            }

            if (_macroListGObject != null)
            {
                _macroListGObject.SetActive(true);
            }

            if (_spriteListGObject != null)
            {
                _spriteListGObject.SetActive(false);
            }

            _openState = OpenState.OpenMacro;
        }

        /// <summary>
        /// 스프라이트 채팅 열기.
        /// </summary>
        void OpenSpriteChat()
        {
            // Same one-time skip as OpenMacroChat, tracked with its own flag.
            if (_initializeSpriteToggle == false)
            {
                _initializeSpriteToggle = true;
                return;
            }

            if (_macroListGObject != null)
            {
                _macroListGObject.SetActive(false);
            }

            if (_spriteListGObject != null)
            {
                _spriteListGObject.SetActive(true);
            }

            _openState = OpenState.OpenSprite;
        }

        /// <summary>
        /// Sends nothing once combat is in the Result state. Otherwise it sends the macro number
        /// with serial 1 and no response callback, shows the player's own chat box locally, and
        /// closes the popup.
        /// </summary>
        void SendChatMacro(PvpMacroChatType macroChatType)
        {
            if (Creatures.GameHandler.data.combatState == Creatures.CombatState.Result)
            {
                return;
            }

            creatures.Request req = new creatures.Request();
            req.macro_chat_no = (int)macroChatType;
            req.serial = 1;

            Creatures.NetSingleton<Creatures.ArenaNetHandler_Clone>.instance.Send(creatures.C2S_Command.SEND_MACRO_CHAT, req, null);

            GameHandler.dungeonUI.ShowPvPChatMacroBoxPlayer(macroChatType);

            ClosePopup();
        }

        #endregion
    }
}
