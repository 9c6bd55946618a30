/*
 * Plays a staged eleven-item gamble reveal inside a popup, then shows a grid of the results.
 * OpenDirection stores the item list, spawns the background prefab and starts the RunBg_01
 * coroutine, which reveals each item in turn. The Skip button, or Escape, calls SkipDirection,
 * which stops that coroutine and runs RunSecond to show only the last item. Both paths end by
 * enabling Done and filling the result grid through SetPortrait. Done, or Escape, runs
 * ResultGambleDirection, which fades the screen, destroys the background, restores the BGM volume
 * and closes the popup. The shared fields _creaturebg_01, _itemList and _isSkipGamble link these
 * stages, so OnInitialize must run before OpenDirection.
 */
using System;
using UnityEngine;

namespace Creatures
{
    public class ItemBigGambleDirectionPopup : PopupBase
    {
        /// <summary>
        /// GetPart indices for this popup's child objects; numbering starts at 3, so Done,
        /// SkipButton and Portrait are 4, 5 and 6.
        /// </summary>
        private enum ChildParts
        {
            Direction = 3,
            Done,
            SkipButton,
            Portrait
        }

        private enum PortraitParts
        {
            Position,
            Icon,
            Value
        }

        private GameObject _directionParent;
        private UIButton _done;
        private UIButton _skipButton;
        private GameObject _creaturebg_01;
        private GameObject _portrait;
        /// <summary>
        /// Parallel per-slot lists filled in OnInitialize, one entry per child of _portrait;
        /// SetPortrait indexes _portraitPos by item index.
        /// </summary>
        private System.Collections.Generic.List<GameObject> _portraitPos = new System.Collections.Generic.List<GameObject>();
        private System.Collections.Generic.List<UISprite> _itemIcon = new System.Collections.Generic.List<UISprite>();
        private System.Collections.Generic.List<UILabel> _itemValue = new System.Collections.Generic.List<UILabel>();
        /// <summary>
        /// Background prefab that OpenDirection instantiates under _directionParent as
        /// _creaturebg_01; the coroutines look up its children by index and name.
        /// </summary>
        public GameObject _creatureBg;
        public AudioClip _gacha_enter;
        public AudioClip _gacha_summon_01;
        public AudioClip _gacha_result_01;
        public AudioClip _gacha_result_02;
        public AudioClip _gacha_result_03;
        public System.Collections.Generic.List<ItemData> _itemList;
        /// <summary>
        /// True only while a skip is allowed: RunBg_01 sets it after its first second and clears it
        /// when the last item starts, and every skip or close path clears it.
        /// </summary>
        private bool _isSkipGamble = true;

        /// <summary>
        /// Escape does one of two things, depending on whether the Done button is showing.
        /// </summary>
        private void Update()
        {
            // After the reveal, Escape closes an open item info popup first and otherwise starts
            // the closing sequence; this branch only runs in the editors and on Android.
            if (this._done.gameObject.activeSelf)
            {
                if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.Android)
                {
                    if (Input.GetKeyDown(KeyCode.Escape))
                    {
                        if (((ItemPopup)PopupBase.GetPopup(PopupUINo.ItemPopup)).isOpen)
                            ((ItemPopup)PopupBase.GetPopup(PopupUINo.ItemPopup)).ClosePopup();
                        else
                            this.StartEndDirection();
                    }
                }
            }
            else if (Input.GetKeyDown(KeyCode.Escape) && this._isSkipGamble)
                this.SkipDirection();
        }

        /// <summary>
        /// Entry point. dataList must hold at least 11 items, because RunBg_01 reads one item for
        /// each of its 11 stones.
        /// </summary>
        public void OpenDirection(System.Collections.Generic.List<ItemData> dataList)
        {
            this._itemList = dataList;
            this.OpenPopup(false);
            // Blocks the shared back-key handling while the popup is open; ClosePopup clears it
            // again.
            ContentsViewBase._backController.isNotBackKey = true;
            this._creaturebg_01 = NGUITools.AddChild(this._directionParent, this._creatureBg);
            this._done.gameObject.SetActive(false);
            this._skipButton.gameObject.SetActive(false);
            // Skipping stays off until RunBg_01 turns it on after the opening fade.
            this._isSkipGamble = false;
            // Started by name so that StartEndDirection can stop it with
            // StopCoroutine("RunBg_01").
            this.StartCoroutine("RunBg_01");
        }

        /// <summary>
        /// Called through the EventDelegate that SetPortrait builds by method name, so renaming
        /// this method breaks the slot clicks.
        /// </summary>
        private void OpenItemPopup(ItemData data)
        {
            PopupBase.GetPopup(PopupUINo.ItemPopup).GetComponent<ItemPopup>().OpenPopup(data, true, ItemPopupStyle.INFO_NOGETINFO, ITEMPOPUP_SIMPLEINFO_TYPE.INFO);
        }

        /// <summary>
        /// Fills the large portrait popup with one portrait per item, using each item's position in
        /// the list as its slot.
        /// </summary>
        public void OpenPortraitPopup()
        {
            PortraitPopup portraitPopup = (PortraitPopup)PopupBase.GetPopup(PopupUINo.PortraitLargePopup);
            portraitPopup.OpenPopup(false);
            portraitPopup.SetPopupLabel("Title_11StreakGacha", "Cont_11StreakGacha", string.Empty, false);
            for (int index = 0; index < this._itemList.Count; ++index)
                portraitPopup.SetPortraitFromTableItem(this._itemList[index].tableIndex, index);
        }

        /// <summary>
        /// Caches the child parts and wires up the buttons; it must run before OpenDirection or any
        /// coroutine uses these fields.
        /// </summary>
        public override void OnInitialize()
        {
            this.transform.GetComponent<BoxCollider>().enabled = true;
            this._directionParent = this.GetPart<GameObject>(ItemBigGambleDirectionPopup.ChildParts.Direction);
            this._done = this.GetPart<UIButton>(ItemBigGambleDirectionPopup.ChildParts.Done);
            // Only Done's handlers are cleared before adding, so running this twice gives the Skip
            // button a second SkipDirection handler.
            this._done.onClick.Clear();
            EventDelegate.Add(this._done.onClick, new EventDelegate.Callback(this.StartEndDirection));
            this._skipButton = this.GetPart<UIButton>(ItemBigGambleDirectionPopup.ChildParts.SkipButton);
            this._skipButton.gameObject.SetActive(false);
            EventDelegate.Add(this._skipButton.onClick, new EventDelegate.Callback(this.SkipDirection));
            this._portrait = this.GetPart<GameObject>(ItemBigGambleDirectionPopup.ChildParts.Portrait);
            this._portrait.gameObject.SetActive(false);
            // Each child of the Portrait part is one result slot; from it the loop takes entry 0
            // as the position object, entry 1 as the icon sprite and entry 2 as the value label.
            foreach (GameObject gameObject in UI.GetUIChildList<GameObject>(this._portrait).Values)
            {
                this._portraitPos.Add(UI.GetUIChildList<GameObject>(gameObject)[0]);
                this._itemIcon.Add(UI.GetUIChildList<UISprite>(gameObject)[1]);
                this._itemValue.Add(UI.GetUIChildList<UILabel>(gameObject)[2]);
            }
            // Icons and value labels start hidden; SetPortrait puts ItemPortrait prefabs into the
            // position objects instead.
            for (int index = 0; index < this._portraitPos.Count; ++index)
            {
                this._itemIcon[index].gameObject.SetActive(false);
                this._itemValue[index].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Full reveal. It runs 1 + 2.6 + 0.5 seconds of intro, then 2 seconds per item (0.2 + 0.3
        /// + 1.5), then 1.5 seconds. For 11 items that is 4.1 + 22 + 1.5 = 27.6 seconds before Done
        /// appears.
        /// </summary>
        private System.Collections.IEnumerator RunBg_01()
        {
            AudioSource component = this.transform.GetComponent<AudioSource>();
            AudioSource audioSource = GameObject.Find("BGM").gameObject.transform.GetComponent<AudioSource>();
            // Mutes the BGM during the show; ResultGambleDirection sets it back to 0.5.
            audioSource.volume = 0.0f;
            // Child 1 of the background holds the grade effect (_gacha_eff_02) for the item being
            // shown.
            GameObject effLower = this._creaturebg_01.transform.GetChild(1).gameObject;
            Util.SOUND.PlaySound(component, this._gacha_enter, true);
            this._creaturebg_01.transform.GetComponent<Animator>().Play("ani_Creature_Bg_02_up_01");
            GameObject creatureObj = this._creaturebg_01.transform.FindChild("Creature_Obj").gameObject;
            GameObject illust = creatureObj.transform.GetChild(0).gameObject;
            Transform stoneParent = creatureObj.transform.GetChild(1).transform;
            System.Collections.Generic.List<UISprite> stones = new System.Collections.Generic.List<UISprite>();
            // The background prefab must have 11 stone sprites under Creature_Obj's second child,
            // and 8 star objects plus two labels (children 8 and 9) under the illustration.
            for (int index = 0; index < 11; ++index)
                stones.Add(stoneParent.GetChild(index).GetComponent<UISprite>());
            System.Collections.Generic.List<GameObject> stars = new System.Collections.Generic.List<GameObject>();
            for (int index = 0; index < 8; ++index)
                stars.Add(illust.transform.GetChild(index).gameObject);
            UILabel creatureName = illust.transform.GetChild(8).gameObject.transform.GetComponent<UILabel>();
            UILabel creatureTypeName = illust.transform.GetChild(9).gameObject.transform.GetComponent<UILabel>();
            Color colFrom = new Color(1f, 1f, 1f, 1f);
            Color colTo = new Color(1f, 1f, 1f, 0.0f);
            // Fades a white overlay from opaque to clear over one second, which matches the wait
            // below.
            MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 1f, 0.0f);
            yield return new WaitForSeconds(1f);
            Util.SOUND.PlaySound(component, this._gacha_summon_01, true);
            GameObject creature_eff_01 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_01.prefab", this._creaturebg_01.transform);
            creature_eff_01.name = "_gacha_eff_01";
            creature_eff_01.transform.position = new Vector3(0.0f, 111f, 0.0f);
            // Skipping becomes possible once the summon effect appears.
            this._skipButton.gameObject.SetActive(true);
            this._isSkipGamble = true;
            yield return new WaitForSeconds(2.6f);
            System.Text.StringBuilder sbIcon = new System.Text.StringBuilder();
            // Gives each stone an icon by grade: the grade enum value as two digits, so grade 3
            // becomes "icon_drop_itembox_03". The builder is cleared after each stone so it can be
            // reused.
            for (int i = 0; i < stones.Count; ++i)
            {
                int stonegrade = (int)TableCreatureItem.GetItemGradeType(this._itemList[i].tableIndex);
                sbIcon.Append("icon_drop_itembox_");
                sbIcon.AppendFormat("{0:D2}", stonegrade);
                stones[i].spriteName = sbIcon.ToString();
                sbIcon.Remove(0, sbIcon.Length);
            }
            yield return new WaitForSeconds(0.5f);
            for (int index = 0; index < this._itemList.Count; ++index)
            {
                // When the last item starts, Skip is hidden and disabled, because skipping would
                // only replay that same item.
                if (index >= this._itemList.Count - 1)
                {
                    this._skipButton.gameObject.SetActive(false);
                    this._isSkipGamble = false;
                }
                // A short white flash covers the swap of the illustration and labels.
                MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 0.5f, 0.0f);
                yield return new WaitForSeconds(0.2f);
                string itemIllustAtlasName = TableCreatureItem.GetItemIllustAtlasName(this._itemList[index].tableIndex);
                string itemIllustName = TableCreatureItem.GetItemIllustName(this._itemList[index].tableIndex);
                int itemRarity = TableCreatureItem.GetItemRarity(this._itemList[index].tableIndex);
                string name = TableCreatureItem.GetName(this._itemList[index].tableIndex);
                string itemType = TableCreatureItem.GetItemType(this._itemList[index].tableIndex).ToString();
                creatureName.text = name;
                creatureTypeName.text = Localization.Get(itemType);
                Util.ATLAS.ChangeAtlasWithSprite(illust.transform.GetComponent<UISprite>(), TableCreatureItem.GetItemIllustAtlasName(this._itemList[index].tableIndex), TableCreatureItem.GetItemIllustName(this._itemList[index].tableIndex));
                yield return new WaitForSeconds(0.3f);
                if (effLower == null)
                    yield return null;
                CreatureItemGrade itemGradeType = TableCreatureItem.GetItemGradeType(this._itemList[index].tableIndex);
                // Only these four grades create a grade effect; any other grade shows none.
                string prefab;
                if (itemGradeType == CreatureItemGrade.GradeNormal)
                {
                    prefab = "eff_creature_gotcha_light.prefab";
                    GameObject creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", prefab, effLower.transform);
                    creature_eff_02.name = "_gacha_eff_02";
                }
                if (itemGradeType == CreatureItemGrade.GradeHero)
                {
                    prefab = "eff_creature_gotcha_water.prefab";
                    GameObject creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", prefab, effLower.transform);
                    creature_eff_02.name = "_gacha_eff_02";
                }
                if (itemGradeType == CreatureItemGrade.GradeUnique)
                {
                    prefab = "eff_creature_gotcha_dark.prefab";
                    GameObject creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", prefab, effLower.transform);
                    creature_eff_02.name = "_gacha_eff_02";
                }
                if (itemGradeType == CreatureItemGrade.GradeLegend)
                {
                    prefab = "eff_creature_gotcha_fire.prefab";
                    GameObject creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", prefab, effLower.transform);
                    creature_eff_02.name = "_gacha_eff_02";
                }
                // Rarity selects the star object, so it must be between 1 and 8; for example,
                // rarity 4 activates stars[3].
                stars[itemRarity - 1].SetActive(true);
                Util.GameContents.GetOneStarImgName(TableCreatureItem.GetItemGradeType(this._itemList[index].tableIndex), stars[itemRarity - 1].transform);
                // Rarity 1 and 2 play result_01, 3 and 4 play result_02, and 5 or higher plays
                // result_03.
                if (itemRarity < 3)
                    Util.SOUND.PlaySound(component, this._gacha_result_01, true);
                else if (itemRarity < 5)
                    Util.SOUND.PlaySound(component, this._gacha_result_02, true);
                else
                    Util.SOUND.PlaySound(component, this._gacha_result_03, true);
                // Rebind resets the animator so the reveal animation starts again from its first
                // frame for every item.
                this._creaturebg_01.transform.GetComponent<Animator>().Rebind();
                this._creaturebg_01.transform.GetComponent<Animator>().Play("ani_Creature_Bg_02_up_02");
                illust.SetActive(true);
                illust.transform.GetChild(8).gameObject.SetActive(true);
                illust.transform.GetChild(9).gameObject.SetActive(true);
                yield return new WaitForSeconds(1.5f);
                // The first ten items are cleared before the next one; at index 10, the eleventh
                // item, the illustration, star, effect and labels stay on screen behind the result
                // grid.
                if (index < 10)
                {
                    illust.SetActive(false);
                    for (int starIndex = 0; starIndex < stars.Count; ++starIndex)
                        stars[starIndex].SetActive(false);
                    UnityEngine.Object.Destroy(effLower.transform.FindChild("_gacha_eff_02").gameObject);
                    illust.transform.GetChild(8).gameObject.SetActive(false);
                    illust.transform.GetChild(9).gameObject.SetActive(false);
                }
                this._creaturebg_01.transform.GetComponent<Animator>().StopPlayback();
            }
            // After the last reveal, Done appears and the grid is filled.
            yield return new WaitForSeconds(1.5f);
            this._done.gameObject.SetActive(true);
            this.SetPortrait();
        }

        /// <summary>
        /// Does nothing with fewer than 11 items. Otherwise it rebuilds one ItemPortrait per item
        /// in the matching slot, so there must be at least as many slots as items.
        /// </summary>
        private void SetPortrait()
        {
            if (this._itemList.Count < 11)
                return;
            this._portrait.SetActive(true);
            for (int index = 0; index < this._itemList.Count; ++index)
            {
                UI.RemoveAllChildObject(this._portraitPos[index]);
                ItemPortrait component = ResourceLoader.CreatePrefab("UI", "ItemPortrait.prefab", this._portraitPos[index].transform).GetComponent<ItemPortrait>();
                // Matches the slot's layer so the new portrait is drawn by the same camera as the
                // grid.
                component.gameObject.layer = this._portraitPos[index].layer;
                component.SetItemPortrait(this._itemList[index]);
                // Binds OpenItemPopup by name and stores this item as its argument, so clicking a
                // slot opens that item's info.
                EventDelegate eventDelegate = new EventDelegate(this, "OpenItemPopup");
                eventDelegate.parameters[0].value = this._itemList[index];
                component.SetSlotCallFunc(eventDelegate);
            }
        }

        private void SecondGambleDirect()
        {
            this.StartCoroutine(this.RunSecond());
        }

        /// <summary>
        /// Skip path. It hides what RunBg_01 may have left part-built (grid, stones, summon effect,
        /// illustration, grade effect) and then reveals only the last item, using the same steps as
        /// one loop pass of RunBg_01.
        /// </summary>
        private System.Collections.IEnumerator RunSecond()
        {
            this._portrait.SetActive(false);
            AudioSource component = this.transform.GetComponent<AudioSource>();
            GameObject effLower = this._creaturebg_01.transform.GetChild(1).gameObject;
            GameObject gameobj = this._creaturebg_01.transform.FindChild("Creature_Obj").gameObject;
            GameObject character = gameobj.transform.GetChild(0).gameObject;
            // Looks up _gacha_eff_01 by name, so the skip must come after RunBg_01 has created it;
            // the skip button and _isSkipGamble only turn on after that point.
            GameObject gachaEffect = this._creaturebg_01.transform.FindChild("_gacha_eff_01").gameObject;
            GameObject stoneParent = gameobj.transform.GetChild(1).gameObject;
            stoneParent.SetActive(false);
            gachaEffect.SetActive(false);
            character.SetActive(false);
            // The grade effect is removed only if one exists, because the skip can happen between
            // items when it has already been destroyed.
            if (effLower.transform.childCount > 0)
            {
                GameObject lowerEffect = effLower.transform.FindChild("_gacha_eff_02").gameObject;
                UnityEngine.Object.Destroy(lowerEffect);
            }
            System.Collections.Generic.List<GameObject> stars = new System.Collections.Generic.List<GameObject>();
            // Every star is turned off first, so a star left on from an interrupted item cannot
            // stay lit.
            for (int index = 0; index < 8; ++index)
            {
                stars.Add(character.transform.GetChild(index).gameObject);
                stars[index].SetActive(false);
            }
            UILabel creatureName = character.transform.GetChild(8).gameObject.transform.GetComponent<UILabel>();
            UILabel creatureTypeName = character.transform.GetChild(9).gameObject.transform.GetComponent<UILabel>();
            Color colFrom = new Color(1f, 1f, 1f, 1f);
            Color colTo = new Color(1f, 1f, 1f, 0.0f);
            // Only the final item is revealed; for an 11-item list that is index 10.
            int lastIndex = this._itemList.Count - 1;
            MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 0.5f, 0.0f);
            yield return new WaitForSeconds(0.2f);
            string illustAtlasName = TableCreatureItem.GetItemIllustAtlasName(this._itemList[lastIndex].tableIndex);
            string illustName = TableCreatureItem.GetIllustName(this._itemList[lastIndex].tableIndex);
            int rarity = TableCreatureItem.GetItemRarity(this._itemList[lastIndex].tableIndex);
            string name = TableCreatureItem.GetName(this._itemList[lastIndex].tableIndex);
            string str = TableCreatureItem.GetItemType(this._itemList[lastIndex].tableIndex).ToString();
            creatureName.text = name;
            creatureTypeName.text = Localization.Get(str);
            Util.ATLAS.ChangeAtlasWithSprite(character.transform.GetComponent<UISprite>(), TableCreatureItem.GetItemIllustAtlasName(this._itemList[lastIndex].tableIndex), TableCreatureItem.GetItemIllustName(this._itemList[lastIndex].tableIndex));
            yield return new WaitForSeconds(0.3f);
            CreatureItemGrade itemGradeType = TableCreatureItem.GetItemGradeType(this._itemList[lastIndex].tableIndex);
            string prefab;
            if (itemGradeType == CreatureItemGrade.GradeNormal)
            {
                prefab = "eff_creature_gotcha_light.prefab";
                GameObject lowerEffect = ResourceLoader.CreatePrefab("EffectCombat/", prefab, effLower.transform);
                lowerEffect.name = "_gacha_eff_02";
            }
            if (itemGradeType == CreatureItemGrade.GradeHero)
            {
                prefab = "eff_creature_gotcha_water.prefab";
                GameObject lowerEffect = ResourceLoader.CreatePrefab("EffectCombat/", prefab, effLower.transform);
                lowerEffect.name = "_gacha_eff_02";
            }
            if (itemGradeType == CreatureItemGrade.GradeUnique)
            {
                prefab = "eff_creature_gotcha_dark.prefab";
                GameObject lowerEffect = ResourceLoader.CreatePrefab("EffectCombat/", prefab, effLower.transform);
                lowerEffect.name = "_gacha_eff_02";
            }
            if (itemGradeType == CreatureItemGrade.GradeLegend)
            {
                prefab = "eff_creature_gotcha_fire.prefab";
                GameObject lowerEffect = ResourceLoader.CreatePrefab("EffectCombat/", prefab, effLower.transform);
                lowerEffect.name = "_gacha_eff_02";
            }
            stars[rarity - 1].SetActive(true);
            Util.GameContents.GetOneStarImgName(TableCreatureItem.GetItemGradeType(this._itemList[lastIndex].tableIndex), stars[rarity - 1].transform);
            if (rarity < 3)
                Util.SOUND.PlaySound(component, this._gacha_result_01, true);
            else if (rarity < 5)
                Util.SOUND.PlaySound(component, this._gacha_result_02, true);
            else
                Util.SOUND.PlaySound(component, this._gacha_result_03, true);
            // Rebinds and plays the reveal animation, as the normal path does for each item.
            this._creaturebg_01.transform.GetComponent<Animator>().Rebind();
            this._creaturebg_01.transform.GetComponent<Animator>().Play("ani_Creature_Bg_02_up_02");
            character.SetActive(true);
            character.transform.GetChild(8).gameObject.SetActive(true);
            character.transform.GetChild(9).gameObject.SetActive(true);
            yield return new WaitForSeconds(1.5f);
            this._creaturebg_01.transform.GetComponent<Animator>().StopPlayback();
            // Ends the same way as RunBg_01, so Done and the grid look the same after a skip.
            this._done.gameObject.SetActive(true);
            this.SetPortrait();
        }

        /// <summary>
        /// Ignored until Done is visible, so Escape or a click cannot close the popup during the
        /// reveal.
        /// </summary>
        private void StartEndDirection()
        {
            if (!this._done.gameObject.activeSelf)
                return;
            // Stopping by name only stops RunBg_01; a RunSecond started by a skip is not stopped
            // here.
            this.StopCoroutine("RunBg_01");
            this.StartCoroutine("ResultGambleDirection");
        }

        private void SkipDirection()
        {
            this._isSkipGamble = false;
            this._skipButton.gameObject.SetActive(false);
            // Stops RunBg_01 and any other coroutine on this popup before the skip reveal starts.
            this.StopAllCoroutines();
            this.SecondGambleDirect();
        }

        /// <summary>
        /// Closing sequence. It fades to black over 0.5 seconds and schedules a fade back that
        /// starts 0.5 seconds later, so the teardown below happens while the screen is fully black.
        /// </summary>
        private System.Collections.IEnumerator ResultGambleDirection()
        {
            AudioSource audioSource = GameObject.Find("BGM").gameObject.transform.GetComponent<AudioSource>();
            Color colFrom = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            Color colTo = new Color(0.0f, 0.0f, 0.0f, 1f);
            MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 0.5f, 0.0f);
            MonoSingleton<Directors>.instance.ScreenColorTo(colTo, colFrom, 0.5f, 0.5f);
            // Waits until the screen is black, then hides the buttons and grid, restores the BGM
            // and destroys the background.
            yield return new WaitForSeconds(0.5f);
            this._done.gameObject.SetActive(false);
            this._skipButton.gameObject.SetActive(false);
            this._isSkipGamble = false;
            this._portrait.SetActive(false);
            audioSource.volume = 0.5f;
            UnityEngine.Object.Destroy(this._creaturebg_01);
            // Waits for the fade back before closing, for 1 second in total.
            yield return new WaitForSeconds(0.5f);
            this.ClosePopup();
        }

        /// <summary>
        /// Re-enables the shared back-key handling that OpenDirection blocked, before the base
        /// class closes the popup.
        /// </summary>
        public override void ClosePopup()
        {
            ContentsViewBase._backController.isNotBackKey = false;
            base.ClosePopup();
        }
    }
}
