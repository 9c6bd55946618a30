namespace Creatures
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    ///  Creature Book
    ///  도감 자료의 구조체 ^_____^
    /// </summary>
    public class CreatureBookData : DataStructBase
    {
        private BitArray            _bitArray;

        public int                  _trueBitCount;




        public CreatureBookData()
        {
            _bitArray = new BitArray(0);
        }

        public CreatureBookData(List<uint> list)
        {
            SetCreatureBookData(list);
        }

        /// <summary>
        /// 해당 번호 (book order ) == creatureNo 의 BitArray 에 T/F 리턴
        /// </summary>
        /// <param name="bitOrder"></param>
        /// <returns></returns>

        public bool HasCreatureByNo (int bitOrder)
        {
            // Indices past the end, and data that was never set, read as not collected. A negative
            // index still throws.
            if (null == _bitArray || bitOrder >= _bitArray.Length)
            {
                return false;
            }

            return _bitArray.Get(bitOrder);
        }


        //#########################################################################################
        //  BitArray 세팅.
        //#########################################################################################
        /// <summary>
        /// BitList -> BitArray 구성.
        /// </summary>
        /// <param name="list"></param>
        
        public void SetCreatureBookData(List<uint> list)
        {
            _bitArray = null;
            

            List<int> tempList = new List<int>();
            foreach (uint i in list)
            {
                tempList.Add((int)i);
            }

            // Each uint is cast to int without changing its bits, and BitArray reads 32 flags per
            // int, lowest bit first. For example, the list {5, 1} gives bits 0, 2 and 32 set, with
            // Length 64. A null list throws.
            _bitArray = new BitArray(tempList.ToArray());
            RefreshTrueBitCount();
        }


        



        //#########################################################################################
        //  현재 플레이어의 Bit Array 에서 creatureNo 에 해당하는 Bit 리턴.
        //#########################################################################################
        /// <summary>
        /// 크리처 번호에 해당하는 bit 배열상의 true or false ( false == 등록 안되어있음)
        /// </summary>
        /// <param name="creatureNo"></param>
        /// <returns></returns>
        public bool IsOpenedCreature(int creatureNo)
        {
            // An empty book reads as not collected. Unlike HasCreatureByNo, this throws when the
            // mapped index is out of range.
            if (_bitArray.Count == 0)
            {
                return false;
            }

            return _bitArray.Get(TableCreature.GetCreatureNo(creatureNo));
        }

        //#########################################################################################
        //  도감에 새 정보를 등록시 DB 에서 리턴한 bit 값 해당 자리에 1 세팅.
        //#########################################################################################
        /// <summary>
        /// 도감에 새크리처 (true bit -> 1) 세팅. BitArray 가 T->F 바뀌는 경우는 없음.
        /// </summary>
        /// <param name="creatureNo"></param>
        public void SetChangeBookData(int creatureNo)
        {
            // Indices are mapped through TableCreature.GetCreatureNo. The cached count is counted
            // again, so it keeps up with the new bit.
            _bitArray.Set(TableCreature.GetCreatureNo(creatureNo), true);
            RefreshTrueBitCount();
        }

        //#########################################################################################
        //  등록된 정보 getter
        //#########################################################################################

        /// <summary>
        /// true bit 갯수
        /// </summary>
        /// <returns></returns>
        public int GetTrueBitCount()
        {
            // A count of zero is treated as not computed, so an empty collection is recounted on
            // every call. A positive count is returned from the cache, which both setters keep
            // current.
            if (_trueBitCount <= 0)
            {
                RefreshTrueBitCount();
            }
            return _trueBitCount;
        }

        //#########################################################################################
        //  true 의 갯수를 세어, _trueBitCount 에 저장.
        //#########################################################################################
        /// <summary>
        /// true bit 갯수를 세어서 _trueBitCount에 저장.
        /// </summary>
        public void RefreshTrueBitCount()
        {
            _trueBitCount = 0;

            for (int i = 0 ; i < _bitArray.Count ; i++)
            {
                if (_bitArray.Get(i))
                {
                    _trueBitCount++;
                }
            }
        }


        //#########################################################################################
        //  	복제 (clone)
        //#########################################################################################
        /// <summary>
        /// 도감 데이터 복제.
        /// </summary>
        /// <returns></returns>
        public CreatureBookData Clone()
        {
            CreatureBookData data = new CreatureBookData();
            // The clone gets its own copy of the bits, so SetChangeBookData on it leaves the
            // original as it was.
            data._bitArray      = new BitArray(this._bitArray);
            data._trueBitCount  = this._trueBitCount;
            return data;
        }


    }

    //#########################################################################################
    //  도감 정렬 비교함수. --> 꽉찬 정렬 페이지.
    //#########################################################################################
    /// <summary>
    /// 도감 정렬 비교함수.
    /// </summary>
    public class CreatureBookSort : IComparer<CreatureBookData>
    {
        public int Compare(CreatureBookData creatureX, CreatureBookData creatureY)
        {
            // Every pair compares as equal.
            int result = 0;
            return result;
        }
    }

}
