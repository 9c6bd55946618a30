/*
 * Scrolls a single label across the screen in two modes. In notice mode, MoveNotice scrolls the
 * front message of the shared moveNoticeList in StorageUser leftward and removes it once it is off
 * screen, while AddGameTip keeps that list topped up with random game tips. In title mode,
 * StartMovementLabel loops random strings from _textList. Both modes share the label, the start
 * position recorded in Awake and the _isMoveCoroutine flag, which OnDisable resets.
 */
namespace Creatures {
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class LabelMovement : MonoSingleton<LabelMovement> {

        public UILabel _label;

        public MovementType _movementType;
        public float _moveSpeed;
        public bool _isPause = false;
        public float _pauseTime;

        private Vector3 _basicPosition = Vector3.zero;
        /// <summary>
        /// The position at which the label counts as off screen. For Left it is -(start x + label
        /// width + 10); e.g. start x 200 and width 300 give -510.
        /// </summary>
        private float _limitValue = 0f; //움직이는 방향 반대쪽 벽

        private List<string> _textList = new List<string>();

        private ViewNo _lastViewNo = ViewNo.None;

        private bool _isMoveCoroutine = false;
        private bool _isAddTipCoroutine = false;

        private WaitForSeconds wfs_0_01 = new WaitForSeconds(0.01f);

        public void Awake() {
            // The start position is recorded once and used for every reset, so _label must be
            // assigned before Awake.
            _basicPosition = _label.transform.localPosition;
        }

        private void OnDisable() {
            // Deactivation stops all coroutines, so the scroll and tip loops are no longer running.
            _isMoveCoroutine = false;
            _isAddTipCoroutine = false;
        }

        #region 이벤트용 전광판(알림전광판)
        public void StartMoveNotice() {
            // The guard keeps only one notice loop running. Clearing the text makes MoveNotice
            // load the first queued message.
            if(!_isMoveCoroutine) {
                _label.text = string.Empty;
                StartCoroutine("MoveNotice");
            }
        }

        public void StartAddTestText() {
            StartCoroutine("AddTestText");
        }

        /// <summary>
        /// Adds the localized warning every 3 seconds with no exit, until the coroutine is stopped
        /// or the object is disabled.
        /// </summary>
        IEnumerator AddTestText() {
            var wfs = new WaitForSeconds(3f);
            while(true) {
                GSingleton<StorageUser>.instance.moveNoticeList.Add(Localization.Get("RestrictWarningMesseges"));
                yield return wfs;
            }
        }
        #endregion

        #region 게임팁 전광판(디폴트 로비 전광판)
        /// <summary>
        /// The number of seconds the tip timer counts before a tip may be added.
        /// </summary>
        private int _tipAddSecond = 10;
        public void StartAddGameTip() {
            if(!_isAddTipCoroutine) {
                // One tip is added at once, then the loop starts. The flag is set inside
                // AddGameTip, which runs synchronously up to its first yield, so a second call
                // right after sees it set.
                RandomGameTip();
                StartCoroutine("AddGameTip");
            }
        }

        IEnumerator AddGameTip() {
            _isAddTipCoroutine = true;
            var wfs = new WaitForSeconds(1f);
            var wfsWait = new WaitForSeconds(_tipAddSecond * 0.5f);
            int time = 0;
            while(true) {
                // The timer runs while time <= 10, giving eleven 1-second waits. A set
                // isMoveNotice flag is cleared and restarts the timer at 0. After that, a tip is
                // added only if fewer than 3 messages are queued, followed by a 5-second wait, so
                // without interruption a tip comes about every 16 seconds.
                while(time <= _tipAddSecond) {
                    if(GSingleton<StorageUser>.instance.isMoveNotice) {
                        GSingleton<StorageUser>.instance.isMoveNotice = false;
                        time = 0;
                    } else {
                        time++;
                        yield return wfs;
                    }
                }
                if(3 > GSingleton<StorageUser>.instance.moveNoticeList.Count) {
                    RandomGameTip();
                }
                time = 0;
                yield return wfsWait;
            }
        }

        private void RandomGameTip() {
            int index = 1;
            int removeIndex = -1;
            string tempMesseges = string.Empty;
            // The integer Random.Range excludes its upper bound, so with 5 table rows it picks 1
            // to 4.
            index = UnityEngine.Random.Range(1, TableGamePlayTip.GetTableCount());
            tempMesseges = TableGamePlayTip.GetGameTipDescription(index);

            // Only the first backslash and the one character after it are removed, e.g. a
            // two-character "\n" between words; any later ones remain.
            removeIndex = tempMesseges.IndexOf('\\');
            if(removeIndex != -1) {
                tempMesseges = tempMesseges.Remove(removeIndex, 2);
            }
            GSingleton<StorageUser>.instance.moveNoticeList.Add(tempMesseges);
        }
        #endregion

        IEnumerator MoveNotice() {
            _isMoveCoroutine = true;
            while(true) {
                if(0 < GSingleton<StorageUser>.instance.moveNoticeList.Count) {
                    // Empty label text means the next message is needed, and the limit is
                    // recomputed from the new label width.
                    if(_label.text == string.Empty) {
                        _label.text = GSingleton<StorageUser>.instance.moveNoticeList[0];
                        _limitValue = (_basicPosition.x + (_label.localSize.x) + 10f) * -1;
                    }
                    // Moves left at _moveSpeed * 100 units per second. Time.deltaTime ties the
                    // speed to real time rather than to the 0.01-second wait.
                    _label.transform.Translate(Vector3.left * (_moveSpeed * 100) * Time.deltaTime);
                    if(_label.transform.localPosition.x < _limitValue) {
                        // Once past the limit, the shown message is removed from the queue front
                        // and the label is reset and cleared, so the next pass loads the following
                        // message.
                        GSingleton<StorageUser>.instance.moveNoticeList.RemoveAt(0);
                        _label.transform.localPosition = _basicPosition;
                        _label.text = string.Empty;
                    }
                }
                yield return wfs_0_01;
            }
        }

        #region 타이틀 전광판
        // 레이블 리스트에서 하나를 뽑아오는 것으로 구성됨
        public void StartAndSetLabelList(params string[] textList) {
            // For the same view as the last call, the loop is only reactivated and resumed,
            // keeping the old _textList and ignoring textList. For a new view, the list is
            // replaced and scrolling restarts.
            if(_lastViewNo == ViewNo.None || ContentsViewBase.currentView.viewNo != _lastViewNo) {
                _lastViewNo = ContentsViewBase.currentView.viewNo;
            } else {
                gameObject.SetActive(true);
                if(!_isMoveCoroutine) {
                    StartCoroutine("StartMovementLabel");
                }
                return;
            }
            _textList.Clear();
            StopCoroutine("StartMovementLabel");
            _label.text = string.Empty;
            _label.transform.localPosition = _basicPosition;
            // textList must contain at least one string, because the random pick below indexes
            // _textList.
            for(int i = 0; i < textList.Length; i++) {
                _textList.Add(textList[i]);
            }

            _label.text = _textList[Random.Range(0, _textList.Count)];
            if(_movementType == MovementType.Left) {
                _limitValue = (_basicPosition.x + _label.localSize.x + 10f) * -1;
            } else if(_movementType == MovementType.Right) {
                // The Right limit is |start x| + width + 10; e.g. start x -200 and width 300 give
                // 510.
                _limitValue = Mathf.Abs(_basicPosition.x) + _label.localSize.x + 10f;
            } else if(_movementType == MovementType.Up) {

            } else if(_movementType == MovementType.Down) {

            }

            gameObject.SetActive(true);

            StartCoroutine("StartMovementLabel");
        }

        public void AddText(string text) {
            // Added text joins the random picks from the next wrap onward.
            _textList.Add(text);
        }

        IEnumerator StartMovementLabel() {
            while(true) {
                // This flag is shared with notice mode, so either running loop blocks
                // StartMoveNotice and the resume in StartAndSetLabelList.
                _isMoveCoroutine = true;
                if(_movementType == MovementType.Left) {
                    _label.transform.Translate(Vector3.left * (_moveSpeed * 100) * Time.deltaTime);
                    if(_label.transform.localPosition.x < _limitValue) {
                        _label.transform.localPosition = _basicPosition;
                        // Each wrap picks a new random text and recomputes the limit from its
                        // width.
                        _label.text = _textList[Random.Range(0, _textList.Count)];
                        _limitValue = (_basicPosition.x + _label.localSize.x + 10f) * -1;
                    }
                } else if(_movementType == MovementType.Right) {
                    _label.transform.Translate(Vector3.right * (_moveSpeed * 100) * Time.deltaTime);
                    if(_label.transform.localPosition.x > _limitValue) {
                        _label.transform.localPosition = _basicPosition;
                        _label.text = _textList[Random.Range(0, _textList.Count)];
                        _limitValue = Mathf.Abs(_basicPosition.x) + _label.localSize.x + 10f;
                    }
                } else if(_movementType == MovementType.Up) {

                } else if(_movementType == MovementType.Down) {

                }
                yield return wfs_0_01;
            }
        }
        #endregion
    }
}
