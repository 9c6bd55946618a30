/*
 * Plays an eleven-creature summon reveal inside a popup. OpenDirection spawns the background
 * prefab, and RunBg_01 mutes the "BGM" object, gives each stone a grade icon, then reveals each
 * creature in turn with its illustration, labels, star, element effect and rarity sound. Skipping,
 * by button or Escape, stops every coroutine and RunSecond jumps straight to the last creature.
 * Both paths end by showing the done button and a portrait grid whose slots open a creature popup,
 * and done or Escape runs ResultGambleDirection, which fades out, restores the BGM volume,
 * destroys the background and closes. The active state of _done and the _isSkipGamble flag are
 * shared state that Update reads to choose between ending and skipping.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

///
/// 11연차 소환 연출
/// 

namespace Creatures
{
    public class BigGambleDirectionPopup : PopupBase
    {
        private GameObject _directionParent;
        private UIButton _done;
        private UIButton _skipButton;
        private GameObject _creaturebg_01;
        private GameObject _portrait;

        public GameObject _creatureBg;

        public AudioClip _gacha_enter;
        public AudioClip _gacha_summon_01;
        public AudioClip _gacha_result_01;
        public AudioClip _gacha_result_02;
        public AudioClip _gacha_result_03;

        /// <summary>
        /// Creatures to reveal, in order; set by OpenDirection. RunBg_01 reads indices 0 to 10 for
        /// the stones, so it needs at least eleven entries.
        /// </summary>
        public List<CreatureData> _creatureList;
        /// <summary>
        /// Filled in parallel with _itemIcon and _itemValue in OnInitialize: entry n of each list
        /// comes from the same portrait child.
        /// </summary>
        private List<GameObject> _portraitPos = new List<GameObject>();
        private List<UISprite> _itemIcon = new List<UISprite>();
        private List<UILabel> _itemValue = new List<UILabel>();

        /// <summary>
        /// Whether Escape may skip while the done button is hidden. OpenDirection clears it, and
        /// RunBg_01 sets it only after the first effect exists, because RunSecond looks that effect
        /// up by name.
        /// </summary>
        private bool _isSkipGamble = true;

        /// <summary>
        /// Caches the child parts by their ChildParts index. It wires done to StartEndDirection and
        /// skip to SkipDirection, and hides the skip button and portrait grid until the reveal
        /// needs them.
        /// </summary>
        public override void OnInitialize()
        {
            GetComponent<BoxCollider>().enabled = true;

            _directionParent = base.GetPart<GameObject>(ChildParts.Direction);

            _done = base.GetPart<UIButton>(ChildParts.Done);
            // Clearing first stops a repeated initialize from registering StartEndDirection twice
            // on the same button.
            _done.onClick.Clear();
            EventDelegate.Add(_done.onClick, StartEndDirection);

            _skipButton = base.GetPart<UIButton>(ChildParts.SkipButton);
            _skipButton.gameObject.SetActive(false);
            EventDelegate.Add(_skipButton.onClick, SkipDirection);

            _portrait = base.GetPart<GameObject>(ChildParts.Portrait);
            _portrait.gameObject.SetActive(false);

            // For each portrait slot, takes its Position, Icon and Value children by their
            // PortraitParts index. The icon and value are then hidden, since SetPortrait only
            // spawns portraits under the position objects.
            var portrait = UI.GetUIChildList<GameObject>(_portrait);

            foreach (GameObject obj in portrait.Values)
            {
                _portraitPos.Add(UI.GetUIChildList<GameObject>(obj)[(int)PortraitParts.Position]);
                _itemIcon.Add(UI.GetUIChildList<UISprite>(obj)[(int)PortraitParts.Icon]);
                _itemValue.Add(UI.GetUIChildList<UILabel>(obj)[(int)PortraitParts.Value]);
            }

            for(int index = 0; index < _portraitPos.Count; ++index)
            {
                _itemIcon[index].gameObject.SetActive(false);
                _itemValue[index].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Escape is routed by phase. When the done button is showing, on Android and in the
        /// editors it first closes an open CreaturePopup, otherwise it ends the reveal. Before
        /// that, it skips only if _isSkipGamble allows, with no platform check.
        /// </summary>
        private void Update()
        {
            // 종료 가능
            if (_done.gameObject.activeSelf)
            {
                if (Application.platform == RuntimePlatform.Android ||
                    Application.platform == RuntimePlatform.WindowsEditor ||
                    Application.platform == RuntimePlatform.OSXEditor)
                {
                    if (Input.GetKeyDown(KeyCode.Escape))
                    {
                        if (((CreaturePopup)PopupBase.GetPopup(PopupUINo.CreaturePopup)).isOpen)
                        {
                            ((CreaturePopup)PopupBase.GetPopup(PopupUINo.CreaturePopup)).ClosePopup();
                        }
                        else
                        {
                            StartEndDirection();
                        }
                    }
                }
            }
            // 스킵 가능
            else
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                    if (_isSkipGamble)
                        SkipDirection();
            }
        }

        /// <summary>
        /// Entry point. It stores the list, opens the popup, blocks the global back key until
        /// ClosePopup clears it, and spawns a fresh background under the direction parent. The
        /// coroutine is started by its string name so that StartEndDirection can stop it by the
        /// same name.
        /// </summary>
        public void OpenDirection(List<CreatureData> dataList)
        {
            _creatureList = dataList;

            this.OpenPopup(false);
            ContentsViewBase._backController.isNotBackKey = true;

            _creaturebg_01 = NGUITools.AddChild(_directionParent, _creatureBg);
            _done.gameObject.SetActive(false);
            _skipButton.gameObject.SetActive(false);
            _isSkipGamble = false;
            StartCoroutine("RunBg_01");
        }

        /// <summary>
        /// Target of the portrait slot callbacks built in SetPortrait. It is bound by its
        /// method-name string there, so renaming it would break those slots.
        /// </summary>
        private void OpenCreaturePopup(CreatureData data)
        {
            CreaturePopup popup = PopupBase.GetPopup(PopupUINo.CreaturePopup).GetComponent<CreaturePopup>();
            popup.OpenPopup(data, CreaturePopupStyle.LAYOUT_INFO_NOGETINFO);
        }

        /// <summary>
        /// Opens the large portrait popup with the eleven-summon title and text keys and sends each
        /// creature's table index to slot i, in list order.
        /// </summary>
        public void OpenPortraitPopup()
        {
            PortraitPopup popup = (PortraitPopup)PopupBase.GetPopup(PopupUINo.PortraitLargePopup);
            popup.OpenPopup(false);
            popup.SetPopupLabel("Title_11StreakGacha", "Cont_11StreakGacha", string.Empty, false);
            
            for (int i = 0; i < _creatureList.Count; ++i)
            {
                popup.SetPortraitFromTable(_creatureList[i].tableIndex, i);
            }
        }

        /// <summary>
        /// Main reveal timeline. The total wait is 1 + 2.6 + 0.5 seconds of intro, then 0.2 + 0.3 +
        /// 1.5 = 2.0 seconds per creature, then 1.5 seconds. With eleven creatures that is 4.1 + 22
        /// + 1.5 = 27.6 seconds before done appears.
        /// </summary>
        private IEnumerator RunBg_01()
        {
            AudioSource audioSource = this.transform.GetComponent<AudioSource>();

            GameObject frontBGM = GameObject.Find("BGM");
            AudioSource bgm_01 = frontBGM.gameObject.transform.GetComponent<AudioSource>();
            // Silences the scene BGM for the whole reveal; only ResultGambleDirection raises it
            // again, to 0.5.
            bgm_01.volume = 0.0f;

            // Child 1 of the background holds the element effects. Under Creature_Obj, child 0 is
            // the illustration and child 1 holds the eleven stones. Under the illustration,
            // children 0 to 7 are the stars, 8 is the name label and 9 is the race label.
            GameObject effLower = _creaturebg_01.transform.GetChild(1).gameObject;

            Util.SOUND.PlaySound(audioSource, _gacha_enter, true);

            _creaturebg_01.transform.GetComponent<Animator>().Play("ani_Creature_Bg_02_up_01");

            GameObject creobj = _creaturebg_01.transform.FindChild("Creature_Obj").gameObject;
            GameObject illust = creobj.transform.GetChild(0).gameObject;
            Transform stoneParent = creobj.transform.GetChild(1).transform;

            List<UISprite> stones = new List<UISprite>();
            for (int i = 0; i < 11; ++i)
                stones.Add(stoneParent.GetChild(i).GetComponent<UISprite>());

            List<GameObject> stars = new List<GameObject>();
            for (int i = 0; i < 8; ++i)
                stars.Add(illust.transform.GetChild(i).gameObject);

            UILabel creatureName = illust.transform.GetChild(8).gameObject.transform.GetComponent<UILabel>();
            UILabel creatureTypeName = illust.transform.GetChild(9).gameObject.transform.GetComponent<UILabel>();

            Color colFrom = new Color(1, 1, 1, 1);
            Color colTo = new Color(1, 1, 1, 0);

            // White flash. The screen goes from opaque white to transparent white, covering the
            // background's opening animation.
            MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 1, 0);
            yield return new WaitForSeconds(1.0f);

            Util.SOUND.PlaySound(audioSource, _gacha_summon_01, true);

            GameObject creature_eff_01 = ResourceLoader.CreatePrefab("EffectCombat/",
                                                                 "eff_creature_gotcha_01.prefab",
                                                                 _creaturebg_01.transform);

            creature_eff_01.name = "_gacha_eff_01";
            creature_eff_01.transform.position = new Vector3(0.0f, 111.0f, 0.0f);
            // Skip is enabled only now, after "_gacha_eff_01" is named, because RunSecond finds
            // that effect by name and hides it.
            _skipButton.gameObject.SetActive(true);
            _isSkipGamble = true;
            yield return new WaitForSeconds(2.6f);

            // Builds each stone's sprite from its creature's grade, zero-padded to two digits. For
            // example, grade 3 gives "icon_drop_itembox_03". The builder is emptied after each use
            // so names do not accumulate.
            StringBuilder sbIcon = new StringBuilder();
            for (int i = 0; i < stones.Count; ++i)
            {
                int stonegrade = (int)TableCreature.GetGradeType(_creatureList[i].tableIndex);
                sbIcon.Append("icon_drop_itembox_");
                sbIcon.AppendFormat("{0:D2}", stonegrade);
                stones[i].spriteName = sbIcon.ToString();
                sbIcon.Remove(0, sbIcon.Length);
            }

            yield return new WaitForSeconds(0.5f);

            // One pass per creature. Skip is turned off on entering the last pass, since skipping
            // only jumps to that same final creature.
            for (int i = 0; i < _creatureList.Count; ++i)
            {
                if(i >= _creatureList.Count - 1)
                {
                    _skipButton.gameObject.SetActive(false);
                    _isSkipGamble = false;
                }

                MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 0.5f, 0.0f);
                yield return new WaitForSeconds(0.2f);

                string atlasName = TableCreature.GetIllustAtlasName(_creatureList[i].tableIndex);   // 일러스트 아틀라스명
                string illustName = TableCreature.GetIllustName(_creatureList[i].tableIndex);       // 일러스트 스프라이트명
                int rarity = TableCreature.GetRarity(_creatureList[i].tableIndex);                  // 등급 인덱스 명
                string creature_name = TableCreature.GetName(_creatureList[i].tableIndex);          // 이름
                string creature_type_name = TableCreature.GetRace(_creatureList[i].tableIndex).ToString(); // 종족

                creatureName.text = creature_name;
                creatureTypeName.text = Localization.Get(creature_type_name);                       // 종족

                var type = TableCreature.GetElemental(_creatureList[i].tableIndex);
                // Swaps the illustration sprite and its atlas to the current creature before the
                // 0.3-second wait, while the flash is still fading.
                Util.ATLAS.ChangeAtlasWithSprite(illust.transform.GetComponent<UISprite>(),
                                                 TableCreature.GetIllustAtlasName(_creatureList[i].tableIndex),
                                                 TableCreature.GetIllustName(_creatureList[i].tableIndex));

                yield return new WaitForSeconds(0.3f);

                if (effLower == null)
                    yield return null;

                // Chooses the effect prefab by element and parents it under effLower as
                // "_gacha_eff_02", the name the cleanup below and RunSecond look for. An element
                // other than these five adds no effect.
                if (type == ElementalType.Fire)
                {
                    GameObject creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/",
                                                                  "eff_creature_gotcha_fire.prefab",
                                                                  effLower.transform);
                    creature_eff_02.name = "_gacha_eff_02";
                }

                if (type == ElementalType.Water)
                {
                    GameObject creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/",
                                                                  "eff_creature_gotcha_water.prefab",
                                                                  effLower.transform);
                    creature_eff_02.name = "_gacha_eff_02";
                }

                if (type == ElementalType.Forest)
                {
                    GameObject creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/",
                                                                  "eff_creature_gotcha_forest.prefab",
                                                                  effLower.transform);
                    creature_eff_02.name = "_gacha_eff_02";
                }

                if (type == ElementalType.Light)
                {
                    GameObject creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/",
                                                                  "eff_creature_gotcha_light.prefab",
                                                                  effLower.transform);
                    creature_eff_02.name = "_gacha_eff_02";
                }

                if (type == ElementalType.Dark)
                {
                    GameObject creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/",
                                                                  "eff_creature_gotcha_dark.prefab",
                                                                  effLower.transform);
                    creature_eff_02.name = "_gacha_eff_02";
                }

                // Rarity selects one of the eight stars, so it must be between 1 and 8. For
                // example, rarity 4 lights stars[3].
                stars[rarity - 1].SetActive(true);
                Util.GameContents.GetOneStarImgName(TableCreature.GetGradeType(_creatureList[i].tableIndex), stars[rarity - 1].transform);

                // The result sound rises with rarity: 1 to 2 plays result_01, 3 to 4 plays
                // result_02, and 5 or more plays result_03.
                if (rarity < 3)
                {
                    Util.SOUND.PlaySound(audioSource, _gacha_result_01, true);
                }
                else if (rarity < 5)
                {
                    Util.SOUND.PlaySound(audioSource, _gacha_result_02, true);
                }
                else
                {
                    Util.SOUND.PlaySound(audioSource, _gacha_result_03, true);
                }

                // Rebind resets the animator so the reveal animation restarts from its first frame
                // on every creature, not only the first.
                _creaturebg_01.transform.GetComponent<Animator>().Rebind();
                _creaturebg_01.transform.GetComponent<Animator>().Play("ani_Creature_Bg_02_up_02");

                illust.SetActive(true);

                illust.transform.GetChild(8).gameObject.SetActive(true);
                illust.transform.GetChild(9).gameObject.SetActive(true);

                yield return new WaitForSeconds(1.5f);

                // The first ten creatures are cleared away after their 1.5-second display. The
                // creature at index 10 stays on screen under the done button and portrait grid.
                if (i < 10)
                {
                    illust.SetActive(false);

                    for (int z = 0; z < stars.Count; ++z)
                        stars[z].SetActive(false);

                    // Removes this pass's element effect by name so the next creature's effect
                    // does not stack on it.
                    Destroy(effLower.transform.FindChild("_gacha_eff_02").gameObject);

                    illust.transform.GetChild(8).gameObject.SetActive(false);
                    illust.transform.GetChild(9).gameObject.SetActive(false);
                }

                _creaturebg_01.transform.GetComponent<Animator>().StopPlayback();
            }

            yield return new WaitForSeconds(1.5f);

            _done.gameObject.SetActive(true);
            SetPortrait();
        }

        /// <summary>
        /// Fills the grid with one spawned portrait per creature. With fewer than eleven creatures
        /// the grid stays hidden. The prefab takes the slot's layer so it renders with the rest of
        /// the popup's UI. Each slot's callback gets its creature as parameter 0, for
        /// OpenCreaturePopup.
        /// </summary>
        private void SetPortrait()
        {
            if (_creatureList.Count < 11)
                return;

            _portrait.SetActive(true);

            for (int index = 0; index < _creatureList.Count; ++index)
            {
                // Clears earlier portraits under the slot, so opening the popup again does not
                // pile up icons.
                UI.RemoveAllChildObject(_portraitPos[index]);
                IconPortrait spawn = ResourceLoader.CreatePrefab("UI", "Portrait.prefab", _portraitPos[index].transform).GetComponent<IconPortrait>();
                spawn.gameObject.layer = _portraitPos[index].layer;
                spawn.SetPortrait(_creatureList[index]);
                EventDelegate callElement = new EventDelegate(this, "OpenCreaturePopup");
                callElement.parameters[0].value = _creatureList[index];
                spawn.SetSlotCallFunc(callElement);
            }
        }

        /// <summary>
        /// Wrapper that starts RunSecond. SkipDirection calls it right after StopAllCoroutines, so
        /// it must come after that call or it would be stopped too.
        /// </summary>
        private void SecondGambleDirect()
        {
            StartCoroutine(RunSecond());
        }

        /// <summary>
        /// Skip path. It tears down whatever RunBg_01 left mid-reveal, including the portrait grid,
        /// stones, first effect, illustration, any element effect and all stars. It then plays a
        /// single reveal of the last creature with the same per-creature steps and 2.0 seconds of
        /// waits, and finishes like RunBg_01.
        /// </summary>
        private IEnumerator RunSecond()
        {
            _portrait.SetActive(false);

            AudioSource audioSource = this.transform.GetComponent<AudioSource>();
            GameObject effLower = _creaturebg_01.transform.GetChild(1).gameObject;

            GameObject creobj = _creaturebg_01.transform.FindChild("Creature_Obj").gameObject;
            GameObject creature_eff_01 = _creaturebg_01.transform.FindChild("_gacha_eff_01").gameObject;

            GameObject illust = creobj.transform.GetChild(0).gameObject;
            GameObject stoneParent = creobj.transform.GetChild(1).gameObject;

            stoneParent.SetActive(false);
            creature_eff_01.SetActive(false);
            illust.SetActive(false);

            // The leftover effect is looked up only when effLower has children, since a skip can
            // land before or after a pass's effect exists.
            if (effLower.transform.childCount > 0)
            {
                GameObject creature_eff_02 = effLower.transform.FindChild("_gacha_eff_02").gameObject;
                Destroy(creature_eff_02);
            }

            List<GameObject> stars = new List<GameObject>();
            for (int i = 0; i < 8; ++i)
            {
                stars.Add(illust.transform.GetChild(i).gameObject);
                GameObject stars_01 = illust.transform.GetChild(i).gameObject;
                stars_01.SetActive(false);
            }

            UILabel creatureName = illust.transform.GetChild(8).gameObject.transform.GetComponent<UILabel>();
            UILabel creatureTypeName = illust.transform.GetChild(9).gameObject.transform.GetComponent<UILabel>();

            Color colFrom = new Color(1, 1, 1, 1);
            Color colTo = new Color(1, 1, 1, 0);

            // Only the final creature is shown. For an eleven-entry list that is index 10, the
            // same creature RunBg_01 leaves on screen.
            int lastIndex = _creatureList.Count - 1;

            MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 0.5f, 0.0f);
            yield return new WaitForSeconds(0.2f);

            string atlasName = TableCreature.GetIllustAtlasName(_creatureList[lastIndex].tableIndex);   // 일러스트 아틀라스명
            string illustName = TableCreature.GetIllustName(_creatureList[lastIndex].tableIndex);       // 일러스트 스프라이트명
            int rarity = TableCreature.GetRarity(_creatureList[lastIndex].tableIndex);                  // 등급 인덱스 명
            string creature_name = TableCreature.GetName(_creatureList[lastIndex].tableIndex);          // 이름
            string creature_type_name = TableCreature.GetRace(_creatureList[lastIndex].tableIndex).ToString(); // 종족

            creatureName.text = creature_name;
            creatureTypeName.text = Localization.Get(creature_type_name);                       // 종족

            var type = TableCreature.GetElemental(_creatureList[lastIndex].tableIndex);
            Util.ATLAS.ChangeAtlasWithSprite(illust.transform.GetComponent<UISprite>(),
                                             TableCreature.GetIllustAtlasName(_creatureList[lastIndex].tableIndex),
                                             TableCreature.GetIllustName(_creatureList[lastIndex].tableIndex));

            yield return new WaitForSeconds(0.3f);

            if (effLower == null)
                yield return null;

            // The element effect here is named "_gacha_eff_03". Nothing in this class looks up or
            // destroys that name; it goes when the background is destroyed.
            if (type == ElementalType.Fire)
            {
                GameObject creature_eff_03 = ResourceLoader.CreatePrefab("EffectCombat/",
                                                              "eff_creature_gotcha_fire.prefab",
                                                              effLower.transform);
                creature_eff_03.name = "_gacha_eff_03";
            }

            if (type == ElementalType.Water)
            {
                GameObject creature_eff_03 = ResourceLoader.CreatePrefab("EffectCombat/",
                                                              "eff_creature_gotcha_water.prefab",
                                                              effLower.transform);
                creature_eff_03.name = "_gacha_eff_03";
            }

            if (type == ElementalType.Forest)
            {
                GameObject creature_eff_03 = ResourceLoader.CreatePrefab("EffectCombat/",
                                                              "eff_creature_gotcha_forest.prefab",
                                                              effLower.transform);
                creature_eff_03.name = "_gacha_eff_03";
            }

            if (type == ElementalType.Light)
            {
                GameObject creature_eff_03 = ResourceLoader.CreatePrefab("EffectCombat/",
                                                              "eff_creature_gotcha_light.prefab",
                                                              effLower.transform);
                creature_eff_03.name = "_gacha_eff_03";
            }

            if (type == ElementalType.Dark)
            {
                GameObject creature_eff_03 = ResourceLoader.CreatePrefab("EffectCombat/",
                                                              "eff_creature_gotcha_dark.prefab",
                                                              effLower.transform);
                creature_eff_03.name = "_gacha_eff_03";
            }

            stars[rarity - 1].SetActive(true);
            Util.GameContents.GetOneStarImgName(TableCreature.GetGradeType(_creatureList[lastIndex].tableIndex), stars[rarity - 1].transform);

            if (rarity < 3)
            {
                Util.SOUND.PlaySound(audioSource, _gacha_result_01, true);
            }
            else if (rarity < 5)
            {
                Util.SOUND.PlaySound(audioSource, _gacha_result_02, true);
            }
            else
            {
                Util.SOUND.PlaySound(audioSource, _gacha_result_03, true);
            }

            _creaturebg_01.transform.GetComponent<Animator>().Rebind();
            _creaturebg_01.transform.GetComponent<Animator>().Play("ani_Creature_Bg_02_up_02");

            illust.SetActive(true);

            illust.transform.GetChild(8).gameObject.SetActive(true);
            illust.transform.GetChild(9).gameObject.SetActive(true);

            yield return new WaitForSeconds(1.5f);

            _creaturebg_01.transform.GetComponent<Animator>().StopPlayback();

            // Same finish as RunBg_01: the done button enables Escape-to-close in Update, and the
            // portrait grid appears.
            _done.gameObject.SetActive(true);
            SetPortrait();
        }

        /// <summary>
        /// Ignored until the done button is showing. It stops the main reveal by name, then runs
        /// the closing sequence.
        /// </summary>
        private void StartEndDirection()
        {
            if (!_done.gameObject.activeSelf)
                return;

            StopCoroutine("RunBg_01");

            StartCoroutine("ResultGambleDirection");
        }

        /// <summary>
        /// Clears the flag and hides the button first so a repeated Escape cannot skip twice. It
        /// then stops every coroutine on this object, including RunBg_01, before starting the skip
        /// path.
        /// </summary>
        private void SkipDirection()
        {
            _isSkipGamble = false;

            _skipButton.gameObject.SetActive(false);

            StopAllCoroutines();
            SecondGambleDirect();
        }

        /// <summary>
        /// Fades to black over 0.5 seconds and schedules the fade back with 0.5 as its last
        /// argument. Behind the black it hides the UI, restores BGM volume to 0.5 and destroys the
        /// background, then closes after another 0.5 seconds.
        /// </summary>
        private IEnumerator ResultGambleDirection()
        {
            GameObject frontBGM = GameObject.Find("BGM");
            AudioSource bgm_01 = frontBGM.gameObject.transform.GetComponent<AudioSource>();

            Color colFrom = new Color(0, 0, 0, 0);
            Color colTo = new Color(0, 0, 0, 1);
            MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 0.5f, 0);
            MonoSingleton<Directors>.instance.ScreenColorTo(colTo, colFrom, 0.5f, 0.5f);
            yield return new WaitForSeconds(0.5f);

            _done.gameObject.SetActive(false);
            _skipButton.gameObject.SetActive(false);
            _portrait.SetActive(false);

            bgm_01.volume = 0.5f;

            Destroy(_creaturebg_01);

            yield return new WaitForSeconds(0.5f);

            this.ClosePopup();
        }

        /// <summary>
        /// Lifts the back-key block set in OpenDirection before the base close, so it is released
        /// on every close path that goes through this override.
        /// </summary>
        public override void ClosePopup()
        {
            ContentsViewBase._backController.isNotBackKey = false;
            base.ClosePopup();
        }

        /// <summary>
        /// Indices passed to GetPart in OnInitialize to fetch each child part.
        /// </summary>
        private enum ChildParts
        {
            Direction = 3,
            Done = 4,
            SkipButton = 5,
            Portrait = 6,
        }

        /// <summary>
        /// Indices into each portrait slot's child lists; Icon and Value follow Position as 1 and
        /// 2.
        /// </summary>
        private enum PortraitParts
        {
            Position = 0,
            Icon,
            Value,
        }

    }
}
