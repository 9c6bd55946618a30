using UnityEngine;
using System.Collections.Generic;

namespace Creatures
{
    //DO NOT EDIT THIS AUTO-GENERATED SCRIPT
    internal class TableCreature : GSingleton<TableCreature>
    {
        private Language _localize;                //! 문자열데이터 언어 설정
        private Dictionary<int, List<string>> _stringSheet = new Dictionary<int, List<string>>();    //! 문자열데이터(번역이 필요한데이터항목)은 따로 이관한다.
        private Dictionary<int, TableCreatureData> _sheet = new Dictionary<int, TableCreatureData>();    //! 문자열을 제외한 모든 데이터는 여기에 존재

        public TableCreature()
        {
            TextAsset asset = (TextAsset) ResourceLoader.LoadResource("TableData/110_Creature", typeof(TextAsset));
            
            string[] linedata = asset.text.Split('\n'); 
            for(int n = 1; n < linedata.Length; ++n) 
            {
                string[] linedatawithout_r = linedata[n].Split('\r');
                string[] rowdata = linedatawithout_r[0].Split('\t');
                
                if(rowdata.Length <= 1)                                                // 파싱되지 않은 빈라인이거나, 주석처리된 라인인경우 Continue시킨다.
                    continue;

                TableCreatureData temp = new TableCreatureData(rowdata);

                _sheet.Add(temp.no, temp);
            }

            ReloadStringSheet( GSingleton<StringTableLoader>.instance.curLanguage ) ;
        }

        public Language localize
        {
            get { return _localize; }
        }

         public static int GetTableCount()
        {
            return instance._sheet.Count;
        }
				public static TableCreatureData GetData(int tableNo)
        {
           if( instance.localize != GSingleton<StringTableLoader>.instance.curLanguage)
               instance.ReloadStringSheet( GSingleton<StringTableLoader>.instance.curLanguage ) ;
            
           return instance._sheet[tableNo];
        }
        
        public static Dictionary<int, TableCreatureData> GetSheet()
        {
           if( instance.localize != GSingleton<StringTableLoader>.instance.curLanguage)
               instance.ReloadStringSheet( GSingleton<StringTableLoader>.instance.curLanguage ) ;
            
           return instance._sheet;
        }

        public static int GetNo(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].no;
        }

        public static string GetID(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].iD;
        }

        public static string GetName(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
            if (instance.localize != GSingleton<StringTableLoader>.instance.curLanguage)
                instance.ReloadStringSheet(GSingleton<StringTableLoader>.instance.curLanguage);
        
            return instance._sheet[tableNo].name;
        }

        public static RaceType GetRace(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].race;
        }

        public static int GetRarity(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].rarity;
        }

        public static GachaType GetGachaClass(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].gachaClass;
        }

        public static int GetGetFrequency(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].getFrequency;
        }

        public static ElementalType GetElemental(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].elemental;
        }

        public static int GetMaxLevel(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].maxLevel;
        }

        public static CreatureStatType GetType(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].type;
        }

        public static int GetCost(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].cost;
        }

        public static int GetExpTable(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].expTable;
        }

        public static int GetBasicExp(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].basicExp;
        }

        public static int GetLevelUpCostGold(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].levelUpCostGold;
        }

        public static int GetExp(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].exp;
        }

        public static int GetAttackDirection(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].attackDirection;
        }

        public static float GetBaseHp(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].baseHp;
        }

        public static float GetBaseAtk(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].baseAtk;
        }

        public static float GetBaseDef(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].baseDef;
        }

        public static int GetBaseCrt(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].baseCrt;
        }

        public static float GetIncreaseHp(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].increaseHp;
        }

        public static float GetIncreaseAtk(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].increaseAtk;
        }

        public static float GetIncreaseDef(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].increaseDef;
        }

        public static int GetIncreaseCrt(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].increaseCrt;
        }

        public static float GetUpgradeHp(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].upgradeHp;
        }

        public static float GetUpgradeAtk(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].upgradeAtk;
        }

        public static float GetUpgradeDef(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].upgradeDef;
        }

        public static int GetUpgradeCrt(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].upgradeCrt;
        }

        public static float GetTrancendHp(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].trancendHp;
        }

        public static float GetTrancendAtk(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].trancendAtk;
        }

        public static float GetTrancendDef(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].trancendDef;
        }

        public static int GetTrancendCrt(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].trancendCrt;
        }

        public static int GetTrancendExpTable(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].trancendExpTable;
        }

        public static int GetTrancendCostGold(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].trancendCostGold;
        }

        public static int GetTrancendBasicExp(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].trancendBasicExp;
        }

        public static int GetMaxTrancendCount(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].maxTrancendCount;
        }

        public static int GetSkillUpgradeCostDC(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].skillUpgradeCostDC;
        }

        public static int GetSkillLevelupCostGold(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].skillLevelupCostGold;
        }

        public static int GetUnitSkill(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].unitSkill;
        }

        public static int GetLeaderSkill(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].leaderSkill;
        }

        public static List<int> GetAbilityList(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].abilityList;
        }

        public static int GetAbilityByOrder(int tableNo, int order)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].abilityList[order];
        }

        public static int GetEvoTier(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].evoTier;
        }

        public static int GetEvolution(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].evolution;
        }

        public static List<int> GetEvoMaterialList(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].evoMaterialList;
        }

        public static int GetEvoMaterialByOrder(int tableNo, int order)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].evoMaterialList[order];
        }

        public static int GetEvoGold(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].evoGold;
        }

        public static int GetSellGold(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].sellGold;
        }

        public static string GetResource(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].resource;
        }

        public static string GetCreatureResourceNo(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].creatureResourceNo;
        }

        public static string GetPotraitAtlasName(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].potraitAtlasName;
        }

        public static string GetIngamePotraitAtlasName(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].ingamePotraitAtlasName;
        }

        public static string GetIllustAtlasName(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].illustAtlasName;
        }

        public static string GetDialogIllustAtlasName(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].dialogIllustAtlasName;
        }

        public static string GetAppearImgName(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].appearImgName;
        }

        public static string GetDropImgName(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].dropImgName;
        }

        public static int GetDropGold(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].dropGold;
        }

        public static int GetBigBossPatternNo(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].bigBossPatternNo;
        }

        public static int GetCreatureNo(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].creatureNo;
        }

        public static int GetCreatureSpeciesSort(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].creatureSpeciesSort;
        }

        public static string GetSimpleDescription(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        	if (instance.localize != GSingleton<StringTableLoader>.instance.curLanguage)
        		instance.ReloadStringSheet(GSingleton<StringTableLoader>.instance.curLanguage);
        
            return instance._sheet[tableNo].simpleDescription;
        }

        public static int GetCreatureAi(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].creatureAi;
        }

        public static string GetSpeechCharging(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
            if (instance.localize != GSingleton<StringTableLoader>.instance.curLanguage)
                instance.ReloadStringSheet(GSingleton<StringTableLoader>.instance.curLanguage);
        
            return instance._sheet[tableNo].speechCharging;
        }

        public static string GetSpeechAppear(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
            if (instance.localize != GSingleton<StringTableLoader>.instance.curLanguage)
                instance.ReloadStringSheet(GSingleton<StringTableLoader>.instance.curLanguage);
        
            return instance._sheet[tableNo].speechAppear;
        }

        public static string GetSpeechWait(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
            if (instance.localize != GSingleton<StringTableLoader>.instance.curLanguage)
                instance.ReloadStringSheet(GSingleton<StringTableLoader>.instance.curLanguage);
        
            return instance._sheet[tableNo].speechWait;
        }

        public static string GetSpeechDeath(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
            if (instance.localize != GSingleton<StringTableLoader>.instance.curLanguage)
                instance.ReloadStringSheet(GSingleton<StringTableLoader>.instance.curLanguage);
        
            return instance._sheet[tableNo].speechDeath;
        }

        public static int GetMaxRarity(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].maxRarity;
        }

        public static int GetCreatureDropInfoNo(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].creatureDropInfoNo;
        }

        public static int GetCreatureGainInfoNo(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].creatureGainInfoNo;
        }

        public static CreatureGrade GetGradeType(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].gradeType;
        }

        public static int GetGrownUpType(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].grownUpType;
        }

        public static int GetUpgradeCorrectionRate(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].upgradeCorrectionRate;
        }

        public static CreatureMixType GetCreatureMixClass(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].creatureMixClass;
        }

        public static int GetMixGetFrequency(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].mixGetFrequency;
        }

        public static string GetCreatureGradeInfo(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].creatureGradeInfo;
        }

        public static int GetCreatureAppearanceInfo(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo)) {
                Debug.LogError("The key is not valid : " + tableNo);
            }
        
            return instance._sheet[tableNo].creatureAppearanceInfo;
        }

        public void ReloadStringSheet(Language nation)
        {
            if (Language.None == nation)
                return;

            if (_localize == nation)
                return;
        
            _localize = nation;

            _stringSheet.Clear();
        
            string fileName = "TableDataLocalize/110_Creature_" + nation.ToString();
            TextAsset asset = (TextAsset) ResourceLoader.LoadResource(fileName, typeof(TextAsset));
            
            string[] linedata = asset.text.Split('\n'); 
            
            for(int n = 1; n < linedata.Length; ++n) {
                string[] linedatawithout_r = linedata[n].Split('\r');
                string[] rowdata = linedatawithout_r[0].Split('\t');
                
                if(rowdata.Length <= 1)                                                // 파싱되지 않은 빈라인이거나, 주석처리된 라인인경우 Continue시킨다.
                    continue;
                
                int no = System.Convert.ToInt32(rowdata[0]);
                List<string> sheet = new List<string>();
                for (int i = 1; i < rowdata.Length; ++i) {
                    sheet.Add(rowdata[i]);
                }
            
                _stringSheet.Add(no, sheet);

                _sheet[no].ChangeLocalizeData(sheet); 
            }
        }
        public static int GetExpFromExpTable(int creatureTableIndex, int level)
        {
			int maxLevel = TableCreature.GetMaxLevel(creatureTableIndex);	
			if( level >= maxLevel )	
				return -1;
			return TableCreatureExp.GetNextLevelExpByOrder( TableCreature.GetExpTable(creatureTableIndex), level-1);
        }
	
        public static long GetTransExpFromTransExpTable(int creatureTableIndex, int level)
        {
            int maxLevel = TableCreature.GetMaxTrancendCount(creatureTableIndex);
            if( level >= maxLevel )
                return -1;

            int expGroup = TableCreature.GetTrancendExpTable(creatureTableIndex);
            if( expGroup == -1 )  // -1은 의미없는 값. 테이블에도 -1은 없어야 함.
                return -1;

            return TableTranscendenceExp.GetNextTranscendenceLevelExpByOrder(expGroup, level );
        }
	
	    public static int GetSellGoldWithLevel(int creatureTableNo, int level)
        {
            float sellGold = GetSellGold(creatureTableNo);
            float sellGoldWithLevel = sellGold + (level - 1) * 0.05f * sellGold;

            return (int)sellGoldWithLevel;
        }

        public static string GetPortraitName(int tableIndex)
        {
            string resource = GetCreatureResourceNo(tableIndex);
            return Util.Text.StringFormat(new string[]{"ui_icon_", resource});
        }

        public static string GetInGamePortraitName(int tableIndex)
        {
            string resource = GetCreatureResourceNo(tableIndex);
            return Util.Text.StringFormat(new string[]{"ui_portrait_", resource});
        }

        public static string GetIllustName(int tableIndex)
        {
            string resource = GetCreatureResourceNo(tableIndex);
            return Util.Text.StringFormat(new string[] { "ui_illust_", resource });
        }

        public static string GetDialogIllustName(int tableIndex)
        {
            string resource = GetCreatureResourceNo(tableIndex);
            return Util.Text.StringFormat(new string[] { "ui_dialogillust_", resource });
        }
		
		public static int GetCreatureHP(CreatureData creatureData, bool isIncrease = true, bool isUpgrade = true, bool isTrancend = true)
        {
            float hp = 0;
            hp += GetBaseHp(creatureData.tableIndex);

            if (isIncrease)
                hp += GetIncreaseHp(creatureData.tableIndex) * (creatureData.level - 1);
            if (isUpgrade)
                hp += GetUpgradeHp(creatureData.tableIndex) * creatureData.upgradePlus;
            if (isTrancend)
                hp += GetTrancendHp(creatureData.tableIndex) * creatureData.transLevel;
			
			return Mathf.FloorToInt(hp);
        }

        public static int GetCreatureHP(int tableIndex, int level, int reinforceLevel, int transcendenceLevel)
        {
            float hp = 0;
            hp += GetBaseHp(tableIndex);
            hp += GetIncreaseHp(tableIndex) * (level - 1);
            hp += GetUpgradeHp(tableIndex) * reinforceLevel;
            hp += GetTrancendHp(tableIndex) * transcendenceLevel;
			
			return Mathf.FloorToInt(hp);
        }

        public static int GetCreatureAttack(CreatureData creatureData, bool isIncrease = true, bool isUpgrade = true, bool isTrancend = true)
        {
            float attack = 0;

            attack += GetBaseAtk(creatureData.tableIndex);
            if (isIncrease)
                attack += GetIncreaseAtk(creatureData.tableIndex) * (creatureData.level - 1);
            if (isUpgrade)
                attack += GetUpgradeAtk(creatureData.tableIndex) * creatureData.upgradePlus;
            if (isTrancend)
                attack += GetTrancendAtk(creatureData.tableIndex) * creatureData.transLevel;

			return Mathf.FloorToInt(attack);
        }

        public static int GetCreatureAttack(int tableIndex, int level, int reinforceLevel, int transcendenceLevel)
        {
            float attack = 0;

            attack += GetBaseAtk(tableIndex);
            attack += GetIncreaseAtk(tableIndex) * (level - 1);
            attack += GetUpgradeAtk(tableIndex) * reinforceLevel;
            attack += GetTrancendAtk(tableIndex) * transcendenceLevel;

			return Mathf.FloorToInt(attack);
        }

        public static int GetCreatureDef(CreatureData creatureData, bool isIncrease = true, bool isUpgrade = true, bool isTrancend = true)
        {
            float defence = 0;
            defence += GetBaseDef(creatureData.tableIndex);

            if (isIncrease)
                defence += GetIncreaseDef(creatureData.tableIndex) * (creatureData.level - 1);
            if (isUpgrade)
                defence += GetUpgradeDef(creatureData.tableIndex) * creatureData.upgradePlus;
            if (isTrancend)
                defence += GetTrancendDef(creatureData.tableIndex) * creatureData.transLevel;

            return Mathf.FloorToInt(defence);
        }

        public static int GetCreatureDef(int tableIndex, int level, int reinforceLevel, int transcendenceLevel)
        {
            float defence = 0;
            defence += GetBaseDef(tableIndex);
            defence += GetIncreaseDef(tableIndex) * (level - 1);
            defence += GetUpgradeDef(tableIndex) * reinforceLevel;
            defence += GetTrancendDef(tableIndex) * transcendenceLevel;

            return Mathf.FloorToInt(defence);
        }

        public static int GetCreatureCritical(CreatureData creatureData, bool isIncrease = true, bool isUpgrade = true, bool isTrancend = true)
        {
            int critical = 0;
            critical += GetBaseCrt(creatureData.tableIndex);

            if (isIncrease)
                critical += GetIncreaseCrt(creatureData.tableIndex) * (creatureData.level - 1);
            if (isUpgrade)
                critical += GetUpgradeCrt(creatureData.tableIndex) * creatureData.upgradePlus;
            if (isTrancend)
                critical += GetTrancendCrt(creatureData.tableIndex) * creatureData.transLevel;

            return critical;
        }

        public static int GetCreatureCritical(int tableIndex, int level, int reinforceLevel, int transcendenceLevel)
        {
            return (GetBaseCrt(tableIndex) + GetIncreaseCrt(tableIndex) * (level - 1) + GetUpgradeCrt(tableIndex) * reinforceLevel + GetTrancendCrt(tableIndex) * transcendenceLevel);
        }
    }
};
