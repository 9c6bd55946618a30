using System.Collections.Generic;
namespace Creatures
{
    ///<summary>
    //class_name	: FormationDeck.cs
    //create_date	: 2014년 02월 27일 목요일
    //comment		: 나의 편성, 시나리오 지원벌스 류를 가진다.
    ///<summary> 
    public class FormationDeck
    {
        /// <summary>
        /// Builds the four slots in Formation order from the first four list entries, so the list
        /// must hold at least four items; an entry with creature_data_id of zero or less leaves its
        /// slot empty.
        /// </summary>
        public FormationDeck(List<creatures.Creature> creatureList) 
        {
            for(Formation form = Formation.Leader; (int)form < 4; form++)
            {
                if (creatureList[(int)form].creature_data_id > 0)
                {
                    CreatureData data = new CreatureData(creatureList[(int)form]);
                    _creaturesInDeck[(int)form] = data;
                }
                else
                {
                    _creaturesInDeck[(int)form] = null;
                }
            }
        }
        /// <summary>
        /// Only records the deck's unique index; all four slots start empty.
        /// </summary>
        public FormationDeck(int deckIndex)
        {
            _index = deckIndex;
        }
        public FormationDeck()
        {
        }

        /// <summary>
        /// Shared across all decks; ChangeDefaultDeck and ChangeCurrentDeck both overwrite it, and
        /// IsInCurrentDeck reads it without a null check.
        /// </summary>
        public static FormationDeck current = null;   //! 현재 유저가 편성한 덱

        //덱의 유니크 값
        private int _index = -1;

        /// <value>The index.</value>
        public int index
        {
            get { return _index; }
            set { _index = value; }
        }

        /// <summary>
        /// 편대 배열.
        /// </summary>
        private CreatureData[] _creaturesInDeck = new CreatureData[4];
        public CreatureData[] creaturesInDeck
        {
            get { return _creaturesInDeck; }
        }
        /// <summary>
        /// 편대를 List<int>로 반환.
        /// </summary>
        /// <returns>
        /// The creatures sorted deck.
        /// </returns>
        public List<int> creaturesInSortedDeck
        {
            get
            {
                List<int> list = new List<int>();
                foreach (CreatureData data in _creaturesInDeck)
                {
                    if (data == null)
                        list.Add(0);
                    else
                        list.Add(data.creatureId);
                }
                return list;
            }
        }

        /// <summary>
        /// Returns the slot holding the creature with this id, or Formation.None when it is not in
        /// this deck.
        /// </summary>
        public Formation GetCreatureFormationById(int creatureId)
        {            
            for(int i=0; i<4; i++)
            {
                if(_creaturesInDeck[i] == null)
                    continue;

                if (_creaturesInDeck[i].creatureId == creatureId)
                    return (Formation)i;
            }

            return Formation.None;
        }

        /// <summary>
        /// 편대 배열에 유닛 입력
        /// </summary>
        public void SetFormationDeck(CreatureData data, Formation formation)
        {
            // No range, cost, duplicate or leader check is made here, so callers that need those
            // rules must use ChangeFormation.
            _creaturesInDeck[(int)formation] = data;
        }

        /// <summary>
        /// 편대 배열에서 자료형을 얻어온다.
        /// </summary>
        /// <param name="formation"></param>
        /// <returns></returns>
        public CreatureData GetCreatureData(Formation formation)
        {
            // Out-of-range formations such as Formation.None yield null instead of throwing.
            if (formation < Formation.Leader || (int)formation >= 4)
                return null;

            return _creaturesInDeck[(int)formation];
        }
        /// <summary>
        /// 인자로 들어온 유닛이 편대에 포함되어 있는 여부.
        /// </summary>
        /// <param name="creatureId">Creature identifier.</param>
        public bool IsInDeck(int creatureId)
        {
            for(int i=0; i<4; i++)
            {
                if (_creaturesInDeck[i] == null)
                    continue;

                if (creatureId == _creaturesInDeck[i].creatureId)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 테이블 인덱스가 같을시 true 반환 
        /// </summary>
        /// <param name="tableIndex"></param>
        /// <returns></returns>
        public bool IsDuplicationCheck(int tableIndex)
        {
            for (int i = 0; i < 4; i++)
            {
                if (_creaturesInDeck[i] == null) continue;

                if (tableIndex == _creaturesInDeck[i].tableIndex)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// (baseCreature가 속한 덱들 중 resultCreature의 테이블인덱스와 동일한 크리쳐가 있을시 true 반환 )
        /// </summary>
        /// <returns></returns>
        public bool IsDuplicationCheckForEvolution(CreatureData baseCreature, CreatureData resultCreature)
        {
            StorageUser storageData = GSingleton<StorageUser>.instance;

            foreach (FormationDeck deck in storageData.formationDeckList.Values)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (deck.creaturesInDeck[i] == null) continue;

                    if (baseCreature.creatureId == deck.creaturesInDeck[i].creatureId)
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            if (deck.creaturesInDeck[j] == null) continue;

                            if (resultCreature.tableIndex == deck.creaturesInDeck[j].tableIndex)
                                return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 해당 덱의 코스트가 초과되었는지 반환
        /// </summary>
        /// <returns></returns>
        public bool IsCostOverCheck()
        {
            if (GetDeckTotalCost() > GSingleton<StorageUser>.instance.maxDeckCost)
                return true;

            return false;
        }

        /// <summary>
        /// 해당 유저의 전체 덱중 코스트 초과상태의 덱이 있는지 확인
        /// </summary>
        /// <returns></returns>
        public bool IsCostOverCheckAllDeck()
        {
            // The running total is reset after each deck, so each deck is compared to the limit on
            // its own rather than summed across decks.
            int tempCost = 0;
            foreach (FormationDeck deck in GSingleton<StorageUser>.instance.formationDeckList.Values)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (deck.creaturesInDeck[i] == null) continue;

                    tempCost += TableCreature.GetCost(deck.creaturesInDeck[i].tableIndex);
                }

                if (tempCost > GSingleton<StorageUser>.instance.maxDeckCost)
                    return true;
                else
                    tempCost = 0;
            }

            return false;
        }

        /// <summary>
        /// 해당 덱에 동일 테이블 인덱스가 있는지 확인
        /// </summary>
        /// <returns></returns>
        public bool IsDuplicationCheckForGameStart()
        {
            for (int i = 0; i < 4; i++)
            {
                if (_creaturesInDeck[i] == null)
                    continue;

                for(int j = 0; j < 4; j++)
                {
                    if (_creaturesInDeck[j] == null)
                        continue;

                    // The creatureId check skips a slot compared with itself, so only two distinct
                    // creatures sharing a tableIndex count as a duplicate.
                    if ((_creaturesInDeck[i].creatureId != _creaturesInDeck[j].creatureId) && (_creaturesInDeck[i].tableIndex == _creaturesInDeck[j].tableIndex))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 유저 덱중 중복된 테이블 인덱스 크리쳐(다른 creatureId값)가 있는지 확인
        /// </summary>
        /// <returns></returns>
        public bool IsDuplicationCheckAllDeck()
        {
            foreach (FormationDeck deck in GSingleton<StorageUser>.instance.formationDeckList.Values)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (deck.creaturesInDeck[i] == null) continue;

                    for (int j = 0; j < 4; j++)
                    {
                        if (deck.creaturesInDeck[j] == null) continue;

                        if ((deck.creaturesInDeck[i].creatureId != deck.creaturesInDeck[j].creatureId) && (deck.creaturesInDeck[i].tableIndex == deck.creaturesInDeck[j].tableIndex))
                            return true;
                    }
                }
            }

            return false;
        }
        
        /// <summary>
        /// 해제 요청이 온것으로 전체 FormationDeck을 검색하여.
        /// </summary>
        /// <returns><c>true</c>, if equip from creatureId was unequiped, <c>false</c> otherwise.</returns>
        /// <param name="uniqueID">Unique I.</param>
        public bool UnEquipFromCreatureId(int uniqueID)
        {
            for (Formation form = Formation.Leader; (int)form < 4; form++)
            {
                if (_creaturesInDeck[(int)form] == null)
                    continue;

                if (_creaturesInDeck[(int)form].creatureId == uniqueID)
                {
                    _creaturesInDeck[(int)form] = null;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 강제적으로 기본 덱을 현재 덱으로 지정한다.
        /// </summary>
        public void ChangeDefaultDeck()
        {
            current = this;
        }

        /// <summary>
        /// 현재 덱의 코스트 총량을 구한다.
        /// </summary>
        /// <returns>총 합</returns>
        public int GetDeckTotalCost()
        {
            int maxCost = 0;
            for (int i = 0; i < 4; i++)
            {
                if (_creaturesInDeck[i] == null)
                    continue;

                maxCost += TableCreature.GetCost(_creaturesInDeck[i].tableIndex);
            }
            return maxCost;
        }

        /// <summary>
        /// 편대 변경시 호출. 빈 편대의 경우도 호출가능하다.
        /// </summary>
        /// <param name="formation">Formation.</param>
        /// <param name="newOwnerCreatureId">New owner creature id.</param>
        public bool ChangeFormation(Formation formation, int newOwnerCreatureId, bool isCostCheak = true)
        {
            StorageUser storageUser = GSingleton<StorageUser>.instance;
            CreatureData data = storageUser.GetCreatureDataAsNo(newOwnerCreatureId);
            // The leader slot may never be emptied; a failed rule opens a caution popup and leaves
            // the deck unchanged.
            if (formation == Formation.Leader && 0 >= newOwnerCreatureId)
            {
                //! 팝업 메시지
                GlobalSystemPopup.OpenPopup();
                //! 팝업 타입 선언
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_CautionUnequip");
                //! 팝업 스택에 쌓여 있으므로 변경 불가.
                return false;
            }

            // 코스트 체크
            if (isCostCheak)
            {
                int costAmount = GetDeckTotalCost();

                // This holds the table index, not a cost; GetCost below turns it into the cost.
                int attemptCost = data.tableIndex;

                // 교체하려는 유닛이 있는 유닛이라면 교체하기 전 것 만큼 코스트에서 뺀다.
                if (_creaturesInDeck[(int)formation] != null)
                    costAmount -= TableCreature.GetCost(_creaturesInDeck[(int)formation].tableIndex);

                // 떼어낸(?) 코스트의 총량을 가져와서, 덱에 셋팅하려는 유닛의 코스트 더한다.
                costAmount += TableCreature.GetCost(attemptCost);

                if (costAmount > storageUser.maxDeckCost)
                {
                    //! 팝업 메시지
                    GlobalSystemPopup.OpenPopup();
                    //! 팝업 타입 선언
                    GlobalSystemPopup.SetPopup("Title_Caution", "kCostOver");
                    //! 팝업 스택에 쌓여 있으므로 변경 불가.
                    return false;
                }
            }

            // Only cost and leader rules are checked here; duplicate checks are left to the
            // IsDuplication methods.
            _creaturesInDeck[(int)formation] = data;

            return true;
        }

        /// <summary>
        /// 해당 캐릭터 데이터를 해제한다.
        /// </summary>
        /// <param name="formationDst">해제요구 대상</param>
        public bool UnEquipFormation(Formation formationDst)
        {
            if (formationDst == Formation.Leader)
            {
                //! 팝업 메시지
                GlobalSystemPopup.OpenPopup();
                //! 팝업 타입 선언
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_CautionUnequip");
                //! 팝업 스택에 쌓여 있으므로 변경 불가.
                return false;
            }

            _creaturesInDeck[(int)formationDst] = null;

            return true;
        }

        /// <summary>
        /// 편대 덱안에서의 변경시. 리더인 경우와 리더로 변경하는 경우 리더인 경우만 셋팅해 주어야 한다. 코스트 셋팅은 피룡.
        /// </summary>
        /// <param name="formationDst">Destiantion formation.</param>
        /// <param name="formationSrc">Source formation.</param>
        /// <param name="isLeaderCheck">리더 체크 변경.</param>
        public bool ChangeFormation(Formation formationDst, Formation formationSrc, bool isLeaderCheck = true)
        {
            if (isLeaderCheck && formationDst == Formation.Leader && _creaturesInDeck[(int)formationSrc] == null)
            {
                //! 팝업 메시지
                GlobalSystemPopup.OpenPopup();
                //! 팝업 타입 선언
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_CautionUnequip");
                //! 팝업 스택에 쌓여 있으므로 변경 불가.
                return false;
            }
            if (isLeaderCheck && formationSrc == Formation.Leader && _creaturesInDeck[(int)formationDst] == null)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_CautionUnequip");
                return false;
            }

            CreatureData dataSrc = _creaturesInDeck[(int)formationDst];
            _creaturesInDeck[(int)formationDst] = _creaturesInDeck[(int)formationSrc];
            _creaturesInDeck[(int)formationSrc] = dataSrc;

            return true;
        } 

        // 현재 편대 변경
        public static void ChangeCurrentDeck(FormationDeck deck)
        {
            current = deck;
        }

        /// <summary>
        /// 크리쳐의 No를 받아 현재의 편성 덱에 있는지 확인한다.
        /// </summary>
        /// <param name="creatureNo">Creature no.</param>
        /// <param name="isCustomDeck">is custom deck.</param>
        public static bool IsInMyDecks(int creatureNo, bool isCustomDeck=false)
        {
            // Negative numbers return false without looking up the creature.
            if (creatureNo < 0) return false;

            CreatureData creatureData = GSingleton<StorageUser>.instance.GetCreatureDataAsNo(creatureNo);
            return IsInMyDecks(creatureData, isCustomDeck);
        }

        // 캐릭터가 나의 덱에 있는지 확인
        public static bool IsInMyDecks(CreatureData creatureData, bool isCustomDeck)
        {
            bool ret = false;

            // isCustomDeck selects the single custom deck instead of every deck in
            // formationDeckList.
            if (!isCustomDeck)
            {
                foreach (FormationDeck deck in GSingleton<StorageUser>.instance.formationDeckList.Values)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        if (deck.creaturesInDeck[i] == null) continue;

                        if (creatureData.creatureId == deck.creaturesInDeck[i].creatureId)
                        {
                            ret = true;
                            break;
                        }
                    }

                    if (ret)
                        break;
                }
            }
            else
            {
                for (int i = 0; i < 4; i++)
                {
                    if (GSingleton<StorageUser>.instance.customFormationDeck.creaturesInDeck[i] == null) continue;

                    if (creatureData.creatureId == GSingleton<StorageUser>.instance.customFormationDeck.creaturesInDeck[i].creatureId)
                    {
                        ret = true;
                        break;
                    }
                }
            }

            return ret;
        }

        // 캐릭터가 현재 덱에 있는지 확인
        public static bool IsInCurrentDeck(CreatureData creatureData)
        {
            if (creatureData.creatureId < 0)return false;

            bool ret = false;

            for (int i = 0; i < 4; i++)
            {
                if (FormationDeck.current.creaturesInDeck[i] == null) continue;

                if (creatureData.creatureId == FormationDeck.current.creaturesInDeck[i].creatureId)
                {
                    ret = true;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// 덱의 리더 유무 파악.
        /// </summary>
        public static bool IsDeckLeader(int deckNo, int creatureNo)
        {
            // Throws if deckNo is not a key, or if the deck's leader slot is empty.
            FormationDeck deck = GSingleton<StorageUser>.instance.formationDeckList[deckNo];

            if (creatureNo == deck.creaturesInDeck[0].creatureId)
                return true;

            return false;
        }

        /// <summary>
        /// 해당부대에 장착되어 있는지 여부.
        /// </summary>
        /// <returns>The unit equip string.</returns>
        public static string EquipDeckNumber(int creatureNo)
        {
            string str = string.Empty;

            int index = 1;
            bool isEqip = false;
            CreatureData creature = GSingleton<StorageUser>.instance.GetCreatureDataAsNo(creatureNo);
            foreach (FormationDeck deck in GSingleton<StorageUser>.instance.formationDeckList.Values)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (deck.creaturesInDeck[i] == null)
                        continue;

                    if (creature.creatureId == deck.creaturesInDeck[i].creatureId)
                    {
                        isEqip = true;
                        break;
                    }
                }
                if (isEqip)
                {
                    str += index.ToString();
                }

                index++;
                isEqip = false;
            }

            return str;
        }
    }
}
