/*
 * Plays the full-screen reveal for one drawn creature and lets the player either retry the draw
 * with gems or finish. OpenDirection stores the draw type, creature and retry price, blocks the
 * global back key and starts RunBg, the long reveal. SkipDirection and a successful gem purchase
 * both restart the reveal through SecondGambleDirect and the shorter RunSecond, which rebuilds the
 * background. Both reveals end by showing the done button, the portrait and, when allowed, the gem
 * button. Done or Escape then runs ResultGambleDirection, which fades out, destroys the
 * background, restores BGM and closes the popup; ClosePopup releases the back key and the tutorial
 * flag.
 */
#define ENABLE_LOG
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using creatures;

namespace Creatures
{
    /// <summary>
    /// OnInitialize has to run before any other member, since it caches the child parts and buttons
    /// that every other method reads.
    /// </summary>
    public class GambleDirectionPopup : PopupBase
    {
        /// <summary>
        /// Index into the UILabel children of the gem button, used in OnInitialize to find its
        /// price label.
        /// </summary>
        enum ButtonParts
        {
            Cost = 12,
        }

        /// <summary>
        /// Indices passed to GetPart to find this popup's child objects; they must match the part
        /// list of the popup prefab.
        /// </summary>
        enum ChildParts
        {
            GemButton   = 1,
            Direction   = 3,
            Done        = 4,
            SkipButton  = 5,
            Portrait    = 6,
        }

        /// <summary>
        /// Each value indexes the child list returned for its own component type: Position among
        /// GameObjects, Icon among UISprites, Value among UILabels.
        /// </summary>
        enum PortraitParts
        {
            Position = 0,
            Icon,
            Value,
        }

        /// <summary>
        /// Draw type of the current reveal; it decides which price and shop item a gem retry uses
        /// and whether the gem button may appear.
        /// </summary>
        private GambleType _gambleType = GambleType.Retry;
        private CreatureData _creatureData;
        private GameObject _directionParent;
        /// <summary>
        /// Shop row for the continue-draw item, read once in OnInitialize and used for the gem
        /// price label on draws that are not EventGamble.
        /// </summary>
        private TableShopData continueGemGambleData;

        public UIButton _done;
        private UIButton _skipButton;
        private GameObject _portrait;
        private GameObject _portraitPos;
        private UISprite _itemIcon;
        private UILabel _itemValue;
        private UIButton _btnReGambleByGem;
        private UILabel _gemCost;
        public GameObject _creatureBg;

        public AudioClip _gacha_enter;

        public AudioClip _gacha_summon_01;
        public AudioClip _gacha_summon_02;

        public AudioClip _gacha_result_01;
        public AudioClip _gacha_result_02;
        public AudioClip _gacha_result_03;

        /// <summary>
        /// Leaf effect inside the current background instance. RunBg and RunSecond set it anew;
        /// RequestGemGamble hides it when the gem check fails, and ShowLeafEffect shows it again
        /// after the shop closes.
        /// </summary>
        private GameObject _effectLeaf;
        /// <summary>
        /// Gem price of an event retry, passed to OpenDirection and read only when the draw type is
        /// EventGamble.
        /// </summary>
        private int _retryPrice = 0;

        /// <summary>
        /// Lets Escape skip while the reveal runs. SkipDirection and the 4.6 second point of RunBg
        /// clear it; only RunBg sets it back, at its first second and only once the
        /// FirstEnterDungeon tutorial is done.
        /// </summary>
        bool _isSkipGamble = true;

        /// <summary>
        /// Caches the child parts and hides the done button, skip button, portrait, icon and value
        /// until a reveal reaches them. It also wires the done, skip and gem buttons. The done
        /// button's onClick is cleared before StartEndDirection is added, so that handler is the
        /// only one left on it.
        /// </summary>
        public override void OnInitialize()
        {
            transform.GetComponent<BoxCollider>().enabled = true;
            _directionParent = GetPart<GameObject>(ChildParts.Direction);

            _done = GetPart<UIButton>(ChildParts.Done);
            _done.onClick.Clear();
            _done.gameObject.SetActive(false);
            EventDelegate.Add(_done.onClick, StartEndDirection);

            _skipButton = GetPart<UIButton>(ChildParts.SkipButton);
            _skipButton.gameObject.SetActive(false);
            EventDelegate.Add(_skipButton.onClick, SkipDirection);

            _portrait = GetPart<GameObject>(ChildParts.Portrait);
            _portrait.gameObject.SetActive(false);
            _portraitPos = UI.GetUIChildList<GameObject>(_portrait)[(int)PortraitParts.Position];
            _itemIcon = UI.GetUIChildList<UISprite>(_portrait)[(int)PortraitParts.Icon];
            _itemValue = UI.GetUIChildList<UILabel>(_portrait)[(int)PortraitParts.Value];
            _itemIcon.gameObject.SetActive(false);
            _itemValue.gameObject.SetActive(false);

            // The gem label is first filled from the continue-draw shop row; OpenDirection
            // overwrites it for each draw.
            continueGemGambleData = TableShop.GetData(TableInitCost.GetContinueGachaGem(1));

            _btnReGambleByGem = GetPart<UIButton>(ChildParts.GemButton);
            EventDelegate.Add(_btnReGambleByGem.onClick, RequestGemGamble);

            _gemCost = UI.GetUIChildList<UILabel>(_btnReGambleByGem.gameObject)[(int)ButtonParts.Cost];
            _gemCost.text = continueGemGambleData.buyCostAmount.ToString();
        }

        /// <summary>
        /// Escape handling has two phases, keyed on the done button. While it is hidden the reveal
        /// is still running and Escape skips. Once it is shown, Escape closes the popups stacked
        /// above or ends the reveal.
        /// </summary>
        void Update()
        {
            // While the tutorial drives this popup, keyboard input is ignored entirely.
            if (MonoSingleton<TutorialHandler>.instance.isOpenGambleDirection == true)
                return;

            if (_done.gameObject.activeSelf == false)
            {
                // SkipDirection clears the flag, so repeated presses during the replay started by
                // the skip do nothing.
                if (Input.GetKeyDown(KeyCode.Escape) && _isSkipGamble == true)
                {
                    SkipDirection();
                }

                return;
            }

            // In this phase the back key is handled only in the editors and on Android.
            if (Application.platform == RuntimePlatform.WindowsEditor ||
                Application.platform == RuntimePlatform.OSXEditor ||
                Application.platform == RuntimePlatform.Android)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    // Order matters: a creature popup opened from the portrait closes first, then
                    // the shop. Only when neither is open does Escape finish the reveal.
                    if (((CreaturePopup)GetPopup(PopupUINo.CreaturePopup)).isOpen)
                    {
                        ((CreaturePopup)GetPopup(PopupUINo.CreaturePopup)).ClosePopup();
                    }
                    else if (((ShopPopup)GetPopup(PopupUINo.ShopPopup)).isOpen)
                    {
                        ((ShopPopup)GetPopup(PopupUINo.ShopPopup)).ClosePopup();
                    }
                    else
                    {
                        StartEndDirection();
                    }
                }
            }
        }

        // 젬으로 뽑기 다시 시도)
        public void RequestGemGamble()
        {
            // Both branches check the gem balance first and only then send a purchase. The event
            // draw uses the price given to OpenDirection and the event shop item; other types read
            // both the item and its price from the continue-draw tables.
            if (_gambleType == GambleType.EventGamble)
            {
                if (_retryPrice > GSingleton<StorageUser>.instance.gem)
                {
                    // With too few gems, the charge tab of the shop opens and the leaf effect is
                    // hidden. ShowLeafEffect restores it once the shop closes.
                    ShopPopup shopPopup = (ShopPopup)GetPopup(PopupUINo.ShopPopup);
                    shopPopup.OpenPopup(ShopCategory.Charge, true);
                    shopPopup.SetCloseAfterFunc(ShowLeafEffect);
                    _effectLeaf.SetActive(false);
                    return;
                }

                // The purchase result arrives in ResponseBuyShopItem, which starts the short
                // reveal.
                GSingleton<PurchaseManager>.instance.ProductBuy(TableInitData.GetEventGachaShopNo(1), new ResponseDelegate(ResponseBuyShopItem));
            }
            else
            {   
                int itemNo = TableInitCost.GetContinueGachaGem(1);

                // Only a strictly larger cost blocks the buy. For example, a cost of 30 with 20
                // gems held opens the charge shop, while 30 gems held lets the purchase go ahead.
                if (TableShop.GetBuyCostAmount(itemNo) > GSingleton<StorageUser>.instance.gem)
                {
                    ShopPopup shopPopup = (ShopPopup)GetPopup(PopupUINo.ShopPopup);
                    shopPopup.OpenPopup(ShopCategory.Charge, true);
                    shopPopup.SetCloseAfterFunc(ShowLeafEffect);
                    _effectLeaf.SetActive(false);
                    return;
                }

                GSingleton<PurchaseManager>.instance.ProductBuy(itemNo, new ResponseDelegate(ResponseBuyShopItem));
            }
        }

        /// <summary>
        /// Close callback registered on the shop by RequestGemGamble.
        /// </summary>
        void ShowLeafEffect()
        {
            _effectLeaf.SetActive(true);
        }

        /// <summary>
        /// Entry point for a draw; retryPrice matters only for EventGamble. Whatever the type, the
        /// gem button starts hidden here, and the reveal coroutine decides later whether to show
        /// it.
        /// </summary>
        public void OpenDirection(GambleType type, CreatureData data, int retryPrice = 0)
        {
            _creatureData = data;
            _gambleType = type;
            _retryPrice = retryPrice;

            OpenPopup(false);

            // 뽑기씬 특성상 여기서 뒤로키 작동 시키면 홈 UI까지 넘어가버림
            ContentsViewBase._backController.isNotBackKey = true;

            _skipButton.gameObject.SetActive(false);

            // 폰 버전에서는 일단 젬 재 뽑기 기능 막음
            if (_gambleType == GambleType.NoRetry) _btnReGambleByGem.gameObject.SetActive(false);
            else
            {
                // The gem button is hidden in both branches here. It is shown again only at the
                // end of RunBg or RunSecond, once the reveal has finished, the FirstEnterDungeon
                // tutorial is done and the draw is not NoRetry.
                _btnReGambleByGem.gameObject.SetActive(false);

                // The label shows the price actually charged: the passed retry price for event
                // draws, the shop cost for any other type.
                if(_gambleType == GambleType.EventGamble)
                    _gemCost.text = retryPrice.ToString();
                else
                    _gemCost.text = continueGemGambleData.buyCostAmount.ToString();
            }

            // Under the tutorial the gem button stays hidden, and the tutorial's own guide is
            // hidden while the reveal plays.
            if (MonoSingleton<TutorialHandler>.instance.isOpenGambleDirection == true)
            {
                _btnReGambleByGem.gameObject.SetActive(false);
                MonoSingleton<TutorialHandler>.instance.HideDirect();
            }

            StartCoroutine(RunBg());
        }

        /// <summary>
        /// Called by name through the portrait's EventDelegate in SetPortrait, so renaming it
        /// breaks the portrait click.
        /// </summary>
        void OpenCreaturePopup(CreatureData data)
        {
            CreaturePopup _creature = ((CreaturePopup)GetPopup(PopupUINo.CreaturePopup)).GetComponent<CreaturePopup>();
            _creature.OpenPopup(data, CreaturePopupStyle.LAYOUT_INFO_NOGETINFO);
        }

        /// <summary>
        /// Full reveal with 7.1 seconds of waits: 1 s intro, 1 s, 2.6 s for the summon effect, 1 s,
        /// then the result and 1.5 s more before the buttons. It instantiates the background prefab
        /// under the direction parent and finds its parts by child index and name, so the prefab's
        /// child order is a hard dependency.
        /// </summary>
        IEnumerator RunBg()
        {
            Color colFrom = new Color(1, 1, 1, 1);
            Color colTo = new Color(1, 1, 1, 0);
            // Fades from opaque white to clear white as the reveal opens.
            MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 1f, 0f);

            // BGM is muted for the reveal, and ResultGambleDirection sets it back to 0.5. This
            // needs a scene object named BGM with an AudioSource.
            AudioSource bgm_01 = GameObject.Find("BGM").gameObject.transform.GetComponent<AudioSource>();
            bgm_01.volume = 0f;

            AudioSource p_audio = transform.GetComponent<AudioSource>();

            GameObject creaturebg_01 = NGUITools.AddChild(_directionParent, _creatureBg);
            creaturebg_01.name = "creaturebg_001";

            // Child 1 of the background is the parent for the elemental effect spawned at the
            // result step.
            GameObject effLower = creaturebg_01.transform.GetChild(1).gameObject;

            Util.SOUND.PlaySound(p_audio, _gacha_enter);

            creaturebg_01.transform.GetComponent<Animator>().Play("ani_Creature_Bg_up_01");

            // The leaf effect is found by these exact child names inside the new background.
            _effectLeaf = creaturebg_01.transform.FindChild("Creatuer_fg").FindChild("Creture_Bg_eff_02_01").gameObject;
            yield return new WaitForSeconds(1.0f);
            
            // Skip appears only after the first second and only once the FirstEnterDungeon
            // tutorial is complete.
            if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstEnterDungeon))
            {
                _skipButton.gameObject.SetActive(true);
                _isSkipGamble = true;
            }

            // Under Creature_Obj, child 0 holds the illustration and child 2 the stone icon. Under
            // the illustration, children 0 to 7 are the eight star objects, and children 8 and 9
            // are the name and race labels.
            GameObject illust = creaturebg_01.transform.Find("Creature_Obj").gameObject.transform.GetChild(0).gameObject;
            GameObject stone = creaturebg_01.transform.Find("Creature_Obj").gameObject.transform.GetChild(2).gameObject;

            GameObject star_01 = illust.transform.GetChild(0).gameObject;
            GameObject star_02 = illust.transform.GetChild(1).gameObject;
            GameObject star_03 = illust.transform.GetChild(2).gameObject;
            GameObject star_04 = illust.transform.GetChild(3).gameObject;
            GameObject star_05 = illust.transform.GetChild(4).gameObject;
            GameObject star_06 = illust.transform.GetChild(5).gameObject;
            GameObject star_07 = illust.transform.GetChild(6).gameObject;
            GameObject star_08 = illust.transform.GetChild(7).gameObject;

            UILabel c_name = illust.transform.GetChild(8).gameObject.transform.GetComponent<UILabel>();
            UILabel ctype_name = illust.transform.GetChild(9).gameObject.transform.GetComponent<UILabel>();

            // The labels are filled now, but their objects are activated only at the result step.
            string creature_name = TableCreature.GetName(_creatureData.tableIndex);
            string creature_type_name = TableCreature.GetRace(_creatureData.tableIndex).ToString();

            c_name.text = creature_name;
            ctype_name.text = creature_type_name;

            int rarity = TableCreature.GetRarity(_creatureData.tableIndex);

            yield return new WaitForSeconds(1.0f);

            Util.SOUND.PlaySound(p_audio, _gacha_summon_02);

            GameObject creature_eff_01 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_01.prefab", creaturebg_01.transform);
            creature_eff_01.transform.position = new Vector3(0, 111, 0);

            // After this wait skipping is switched off, so skip is possible only from the 1 second
            // mark to the 4.6 second mark.
            yield return new WaitForSeconds(2.6f);

            _skipButton.gameObject.SetActive(false);
            _isSkipGamble = false;

            System.Text.StringBuilder sbIcon = new System.Text.StringBuilder();
            // The stone sprite name ends in the grade padded to two digits. For example, grade 3
            // gives icon_drop_itembox_03 and grade 12 gives icon_drop_itembox_12.
            int stonegrade = (int)TableCreature.GetGradeType(_creatureData.tableIndex);
            sbIcon.Append("icon_drop_itembox_");
            sbIcon.AppendFormat("{0:D2}", stonegrade);
            stone.transform.GetComponent<UISprite>().spriteName = sbIcon.ToString();

            string atlasName = TableCreature.GetIllustAtlasName(_creatureData.tableIndex);
            string illustName = TableCreature.GetIllustName(_creatureData.tableIndex);
            // The illustration can sit in a different atlas for each creature, so the atlas and
            // the sprite are swapped together.
            Util.ATLAS.ChangeAtlasWithSprite(illust.transform.GetComponent<UISprite>(), atlasName, illustName);

            yield return new WaitForSeconds(1.0f);

            MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 1f, 0f);

            creaturebg_01.transform.GetComponent<Animator>().Play("ani_Creature_Bg_up_02");
            illust.SetActive(true);

            // One effect named _gacha_eff_02 is spawned under the lower effect layer for Fire,
            // Water, Forest, Light or Dark; any other element gets none.
            ElementalType type = TableCreature.GetElemental(_creatureData.tableIndex);

            if (type == ElementalType.Fire)
            {
                GameObject creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_fire.prefab", effLower.transform);
                creature_eff_02.name = "_gacha_eff_02";
            }
            if (type == ElementalType.Water)
            {
                GameObject creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_water.prefab", effLower.transform);
                creature_eff_02.name = "_gacha_eff_02";
            }
            if (type == ElementalType.Forest)
            {
                GameObject creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_forest.prefab", effLower.transform);
                creature_eff_02.name = "_gacha_eff_02";
            }
            if (type == ElementalType.Light)
            {
                GameObject creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_light.prefab", effLower.transform);
                creature_eff_02.name = "_gacha_eff_02";
            }
            if (type == ElementalType.Dark)
            {
                GameObject creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_dark.prefab", effLower.transform);
                creature_eff_02.name = "_gacha_eff_02";
            }

            // The star child at index rarity minus one gets the grade's star image. For example,
            // rarity 5 styles child 4, which is star_05.
            Util.GameContents.GetOneStarImgName(TableCreature.GetGradeType(_creatureData.tableIndex), illust.transform.GetChild(rarity - 1));

            // Only rarity 1 to 8 shows a star and plays a sound: 1 and 2 use result_01, 3 and 4
            // use result_02, and 5 to 8 use result_03. For rarity 6, star_06 is shown and
            // result_03 plays.
            if (rarity == 1)
            {
                star_01.SetActive(true);
                Util.SOUND.PlaySound(p_audio, _gacha_result_01);
            }
            if (rarity == 2)
            {
                star_02.SetActive(true);
                Util.SOUND.PlaySound(p_audio, _gacha_result_01);
            }
            if (rarity == 3)
            {
                star_03.SetActive(true);
                Util.SOUND.PlaySound(p_audio, _gacha_result_02);
            }
            if (rarity == 4)
            {
                star_04.SetActive(true);
                Util.SOUND.PlaySound(p_audio, _gacha_result_02);
            }
            if (rarity == 5)
            {
                star_05.SetActive(true);
                Util.SOUND.PlaySound(p_audio, _gacha_result_03);
            }
            if (rarity == 6)
            {
                star_06.SetActive(true);
                Util.SOUND.PlaySound(p_audio, _gacha_result_03);
            }
            if (rarity == 7)
            {
                star_07.SetActive(true);
                Util.SOUND.PlaySound(p_audio, _gacha_result_03);
            }
            if (rarity == 8)
            {
                star_08.SetActive(true);
                Util.SOUND.PlaySound(p_audio, _gacha_result_03);
            }

            illust.transform.GetChild(8).gameObject.SetActive(true);
            illust.transform.GetChild(9).gameObject.SetActive(true);

            yield return new WaitForSeconds(1.5f);

            // The gem retry is offered only after the tutorial and never for NoRetry. Done is
            // always shown, and its active state switches Update into its second phase.
            if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstEnterDungeon) && _gambleType != GambleType.NoRetry)
            {
                _btnReGambleByGem.gameObject.SetActive(true);
            }

            _done.gameObject.SetActive(true);
            SetPortrait();
        }

        /// <summary>
        /// Rebuilds the portrait each time, removing the earlier portrait children first, so
        /// repeated gem retries leave exactly one. Does nothing when no creature is set.
        /// </summary>
        private void SetPortrait()
        {
            if (_creatureData == null)
                return;

            _portrait.SetActive(true);
            UI.RemoveAllChildObject(_portraitPos);
            IconPortrait iconPortrait = ResourceLoader.CreatePrefab("UI", "Portrait.prefab", _portraitPos.transform).GetComponent<IconPortrait>();
            iconPortrait.gameObject.layer = _portraitPos.layer;
            iconPortrait.SetPortrait(_creatureData);

            // The delegate binds to OpenCreaturePopup by name, and its first parameter is set to
            // the creature, so clicking the portrait opens that creature's info.
            EventDelegate callFunction = new EventDelegate(this, "OpenCreaturePopup");
            callFunction.parameters[0].value = _creatureData;
            iconPortrait.SetSlotCallFunc(callFunction);
        }

        /// <summary>
        /// Shared entry for the short reveal, used both by skip and by a successful gem retry. It
        /// replaces the creature and type but keeps _retryPrice.
        /// </summary>
        void SecondGambleDirect(GambleType type, CreatureData data)
        {
            _creatureData = data;
            _gambleType = type;

            StartCoroutine(RunSecond());
        }

        /// <summary>
        /// Short reveal with the same result step as RunBg, but with a 1 s intro and only 0.5 s
        /// before the buttons. It hides the previous result's buttons and portrait, then removes
        /// all children of the direction parent before adding a fresh background. That clears any
        /// half-played RunBg background and its effects.
        /// </summary>
        IEnumerator RunSecond()
        {
            Color colFrom = new Color(1, 1, 1, 1);
            Color colTo = new Color(1, 1, 1, 0);
            MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 1f, 0f);

            _btnReGambleByGem.gameObject.SetActive(false);
            _done.gameObject.SetActive(false);
            _portrait.SetActive(false);

            AudioSource p_audio = transform.GetComponent<AudioSource>();
            Util.SOUND.PlaySound(p_audio, _gacha_summon_01);

            UI.RemoveAllChildObject(_directionParent);
            GameObject creaturebg_01 = NGUITools.AddChild(_directionParent, _creatureBg);
            creaturebg_01.name = "creaturebg_001";

            // _effectLeaf must point into the new background, since the old one was removed above.
            _effectLeaf = creaturebg_01.transform.FindChild("Creatuer_fg").FindChild("Creture_Bg_eff_02_01").gameObject;

            // Unlike RunBg, rarity, stone and labels are all set before the first wait, so the
            // result is already styled while ani_Creature_Bg_up_03 plays.
            int rarity = TableCreature.GetRarity(_creatureData.tableIndex);

            GameObject illust = creaturebg_01.transform.Find("Creature_Obj").gameObject.transform.GetChild(0).gameObject;
            GameObject stone = creaturebg_01.transform.Find("Creature_Obj").gameObject.transform.GetChild(2).gameObject;

            GameObject star_01 = illust.transform.GetChild(0).gameObject;
            GameObject star_02 = illust.transform.GetChild(1).gameObject;
            GameObject star_03 = illust.transform.GetChild(2).gameObject;
            GameObject star_04 = illust.transform.GetChild(3).gameObject;
            GameObject star_05 = illust.transform.GetChild(4).gameObject;
            GameObject star_06 = illust.transform.GetChild(5).gameObject;
            GameObject star_07 = illust.transform.GetChild(6).gameObject;
            GameObject star_08 = illust.transform.GetChild(7).gameObject;

            GameObject effLower = creaturebg_01.transform.GetChild(1).gameObject;

            UILabel c_name = illust.transform.GetChild(8).gameObject.transform.GetComponent<UILabel>();
            UILabel ctype_name = illust.transform.GetChild(9).gameObject.transform.GetComponent<UILabel>();

            string creature_name = TableCreature.GetName(_creatureData.tableIndex);
            string creature_type_name = TableCreature.GetRace(_creatureData.tableIndex).ToString();

            System.Text.StringBuilder sbIcon = new System.Text.StringBuilder();
            int stonegrade = (int)TableCreature.GetGradeType(_creatureData.tableIndex);
            sbIcon.Append("icon_drop_itembox_");
            sbIcon.AppendFormat("{0:D2}", stonegrade);
            stone.transform.GetComponent<UISprite>().spriteName = sbIcon.ToString();

            Util.ATLAS.ChangeAtlasWithSprite(illust.transform.GetComponent<UISprite>(), TableCreature.GetIllustAtlasName(_creatureData.tableIndex), TableCreature.GetIllustName(_creatureData.tableIndex));

            c_name.text = creature_name;
            ctype_name.text = creature_type_name;

            creaturebg_01.transform.GetComponent<Animator>().Play("ani_Creature_Bg_up_03");

            yield return new WaitForSeconds(1.0f);

            creaturebg_01.transform.GetComponent<Animator>().Play("ani_Creature_Bg_up_02");
            illust.SetActive(true);

            ElementalType type = TableCreature.GetElemental(_creatureData.tableIndex);

            if (type == ElementalType.Fire)
            {
                GameObject creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_fire.prefab", effLower.transform);
                creature_eff_02.name = "_gacha_eff_02";
            }
            if (type == ElementalType.Water)
            {
                GameObject creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_water.prefab", effLower.transform);
                creature_eff_02.name = "_gacha_eff_02";
            }
            if (type == ElementalType.Forest)
            {
                GameObject creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_forest.prefab", effLower.transform);
                creature_eff_02.name = "_gacha_eff_02";
            }
            if (type == ElementalType.Light)
            {
                GameObject creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_light.prefab", effLower.transform);
                creature_eff_02.name = "_gacha_eff_02";
            }
            if (type == ElementalType.Dark)
            {
                GameObject creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_dark.prefab", effLower.transform);
                creature_eff_02.name = "_gacha_eff_02";
            }

            Util.GameContents.GetOneStarImgName(TableCreature.GetGradeType(_creatureData.tableIndex), illust.transform.GetChild(rarity - 1));

            if (rarity == 1)
            {
                star_01.SetActive(true);
                Util.SOUND.PlaySound(p_audio, _gacha_result_01);
            }
            if (rarity == 2)
            {
                star_02.SetActive(true);
                Util.SOUND.PlaySound(p_audio, _gacha_result_01);
            }
            if (rarity == 3)
            {
                star_03.SetActive(true);
                Util.SOUND.PlaySound(p_audio, _gacha_result_02);
            }
            if (rarity == 4)
            {
                star_04.SetActive(true);
                Util.SOUND.PlaySound(p_audio, _gacha_result_02);
            }
            if (rarity == 5)
            {
                star_05.SetActive(true);
                Util.SOUND.PlaySound(p_audio, _gacha_result_03);
            }
            if (rarity == 6)
            {
                star_06.SetActive(true);
                Util.SOUND.PlaySound(p_audio, _gacha_result_03);
            }
            if (rarity == 7)
            {
                star_07.SetActive(true);
                Util.SOUND.PlaySound(p_audio, _gacha_result_03);
            }
            if (rarity == 8)
            {
                star_08.SetActive(true);
                Util.SOUND.PlaySound(p_audio, _gacha_result_03);
            }

            illust.transform.GetChild(8).gameObject.SetActive(true);
            illust.transform.GetChild(9).gameObject.SetActive(true);

            // A shorter wait than RunBg's 1.5 s before the buttons appear.
            yield return new WaitForSeconds(0.5f);

            if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstEnterDungeon) && _gambleType != GambleType.NoRetry)
            {
                _btnReGambleByGem.gameObject.SetActive(true);
            }

            _done.gameObject.SetActive(true);
            SetPortrait();
        }

        /// <summary>
        /// Stops every coroutine on this component, including RunBg. It then replays the result
        /// with the same creature through RunSecond, which rebuilds the background that RunBg left
        /// half-played.
        /// </summary>
        void SkipDirection()
        {
            _isSkipGamble = false;
            _skipButton.gameObject.SetActive(false);

            StopAllCoroutines();

            SecondGambleDirect(_gambleType, _creatureData);
        }

        /// <summary>
        /// Done handler, also reached by Escape from Update. Any open shop is closed before the
        /// closing sequence starts.
        /// </summary>
        void StartEndDirection()
        {
            if (((ShopPopup)GetPopup(PopupUINo.ShopPopup)).isOpen)
            {
                ((ShopPopup)GetPopup(PopupUINo.ShopPopup)).ClosePopup();
            }

            StartCoroutine(ResultGambleDirection());
        }

        /// <summary>
        /// Closing sequence of about 1 s: fade to black over 0.5 s, hide the illustration at 0.1 s,
        /// then restore BGM and destroy the background at 0.5 s. After that it fades back and
        /// closes the popup 0.5 s later.
        /// </summary>
        IEnumerator ResultGambleDirection()
        {
            _btnReGambleByGem.gameObject.SetActive(false);
            _done.gameObject.SetActive(false);
            _portrait.SetActive(false);

            // Looks up the same direction part locally and takes its child 0 as the background.
            // That child is the current background, since RunBg adds one child and RunSecond
            // clears the parent before adding.
            GameObject _directionParent = GetPart<GameObject>(ChildParts.Direction);
            AudioSource bgm_01 = GameObject.Find("BGM").gameObject.transform.GetComponent<AudioSource>();
            AudioSource p_audio = transform.GetComponent<AudioSource>();

            GameObject creaturebg_01 = _directionParent.transform.GetChild(0).gameObject;

            GameObject illust = creaturebg_01.transform.Find("Creature_Obj").gameObject.transform.GetChild(0).gameObject;

            Color colFrom = new Color(0, 0, 0, 0);
            Color colTo = new Color(0, 0, 0, 1);
            MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 0.5f, 0f);

            yield return new WaitForSeconds(0.1f);

            illust.SetActive(false);

            yield return new WaitForSeconds(0.4f);

            bgm_01.volume = 0.5f;

            Destroy(creaturebg_01);
            MonoSingleton<Directors>.instance.ScreenColorTo(colTo, colFrom, 0.5f, 0f);

            yield return new WaitForSeconds(0.5f);

            // Forces a garbage collection once the background and its effects are destroyed.
            System.GC.Collect();

            Debug.Log("Get Gacha : " + _creatureData.creatureId);
            // ClosePopup releases the back key and resets the tutorial flag.
            ClosePopup();
        }

        /// <summary>
        /// Acts only when the last purchased item is the continue-draw or the event-draw item; any
        /// other purchase response is ignored.
        /// </summary>
        void ResponseBuyShopItem(Response msg)
        {
            if (TableInitCost.GetContinueGachaGem(1) == PurchaseManager.lastPurchaseItemNo
                || TableInitData.GetEventGachaShopNo(1) == PurchaseManager.lastPurchaseItemNo)
            {
                // The drawn creature is taken from the first reward and added to local storage.
                // The local gem count is then replaced by the server's value before the short
                // reveal replays with the new creature.
                creatures.Creature creature = msg.rewards[0].creature;
                CreatureData data = GSingleton<StorageUser>.instance.AddCreature(creature.creature_id, creature.creature_data_id, creature.level, creature.exp, creature.skill_level, 0, 0, false, 0, 0);
                GSingleton<StorageUser>.instance.gem = msg.server_gem;
                SecondGambleDirect(_gambleType, data);

                //강화석 말고 젬으로 뽑기의 경우 최신화
                ContentsViewBase._topUserInfo.RefreshSingleData(ItemType.Gem);
            }
        }

        /// <summary>
        /// Undoes OpenDirection's back-key block and clears the tutorial's reveal flag before the
        /// base close.
        /// </summary>
        public override void ClosePopup()
        {
            ContentsViewBase._backController.isNotBackKey = false;

            if (MonoSingleton<TutorialHandler>.instance.isOpenGambleDirection == true)
                MonoSingleton<TutorialHandler>.instance.isOpenGambleDirection = false;

            base.ClosePopup();
        }
    }
}
