/*
 * Shows a random game tip on its label at startup and swaps it for another random tip every
 * renewal interval. Tips are drawn from 1 to the table count inclusive, since integer Random.Range
 * excludes its upper bound.
 */
using UnityEngine;
using System.Collections;

namespace Creatures
{
    public class TipChanger : MonoBehaviour
    {
        UILabel _tipLabel;
        int _tipCount;
        int _changeTime;
        int _randomNum;

        void Start()
        {
            _tipLabel = GetComponent<UILabel>();
            _tipCount = TableGamePlayTip.GetTableCount();
            _changeTime = TableInitData.GetGameTipRenewalTime(1);

            int random = Random.Range(1, _tipCount + 1);
            _tipLabel.text = TableGamePlayTip.GetGameTipDescription(random);
            StartCoroutine(TipChange());
        }

        IEnumerator TipChange()
        {
            while (true)
            {
                int random = Random.Range(1, _tipCount + 1);
                // Rerolls so the same tip never shows twice in a row, unless it is the only tip.
                if(_randomNum == random && _tipCount > 1)
                {
                    continue;
                }
                // _randomNum is still 0 on the first pass, so the first coroutine pick never
                // rerolls and may repeat the tip Start chose.
                _randomNum = random;
                _tipLabel.text = TableGamePlayTip.GetGameTipDescription(_randomNum);

                yield return new WaitForSeconds(_changeTime);
            }
        }
    }
}
