/*
 * Drives scrolling comments over scenario text. ShowDanmaku records the scene id and text command.
 * If the playlist already holds that scene, its comments play. Otherwise comments for up to five
 * upcoming scenes are requested, and the reply is added to the playlist, cached in the local
 * database and played. Play seeds one item on each of maxRows lanes. When an item's tween starts,
 * it spawns the next item on its lane, so the lanes drain _currentDatas from the front. Live
 * tweens are tracked for pause, resume and kill. User comments are keyword-filtered, shown first
 * and posted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Utage.HL;
using Utage.HL.AdvDanmu;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine;
using ToolGood.Words;

namespace Utage {
    public class AdvDanmakuManager : MonoBehaviour {

        /// <summary>
        /// This is the number of lanes that Play seeds. A lane index also sets the item's vertical
        /// offset in AdvDanmuItem.UpdateStartPosition.
        /// </summary>
        public int maxRows = 5;
        public TextAsset filterTextAsset;
        public AdvEngine engine;
        public GameObject itemPrefab;

        /// <summary>
        /// Every instantiated item is added here. ClearItems destroys them and empties the list,
        /// while DestoryCachedItem destroys only inactive ones and leaves their entries, which then
        /// compare equal to null.
        /// </summary>
        List<GameObject> cachedItems = new List<GameObject>();

        public DanmakuFileManager FileManager;
        public AdvConfig config;
        public DanmuPlayList PlayList;
        public DanmakuDatabase database;
        public DanmakuNetworkManager danmakuNetworkManager;
        public CanvasGroup danmakuCanvas;

        public string SendURL = "https://s0.danmaku-service.example/api/works/tricoloves/danmaku/post";
        public string GetURL = "https://s0.danmaku-service.example/api/works/tricoloves/danmaku/get";

        /// <summary>
        /// Built in Start from the comma-separated filter text; SendUserDanmaku rejects content
        /// that contains any keyword.
        /// </summary>
        StringSearchEx searchEx;

        /// <summary>
        /// Spacing state for each lane, looked up by lane number as a list index; PlayDanmu appends
        /// an entry the first time it sees a lane.
        /// </summary>
        List<AdvDanmuLineOption> _lineOptions = new List<AdvDanmuLineOption>();
        List<Tween> playingTweens = new List<Tween>();

        /// <summary>
        /// The remaining comments for the current scene, taken from the front by GetNewData.
        /// </summary>
        DanmuScenarioData _currentDatas;

        AdvCommandText _command;
        /// <summary>
        /// The scene id and command from the last ShowDanmaku call; Replay needs a positive id and
        /// a non-null command.
        /// </summary>
        int _scnId = 0;

        /// <summary>
        /// The maximum number of scene ids that PreloadThenPlay gathers into one request.
        /// </summary>
        int preloadCount = 5;

        void Start() {
            // The playlist must exist before ShowDanmaku runs, because PreloadDataOrPlay queries
            // it.
            InitPlaylist();
            string filterTexts = filterTextAsset.text;
            searchEx = new StringSearchEx();
            searchEx.SetKeywords(filterTexts.Split(','));
        }

        private void InitPlaylist() {
            PlayList = new DanmuPlayList();
            PlayList.Init();
        }

        public void Play() {
            //限制最大行数
            for (int i = 0; i < maxRows; i++) {
                PlayDanmu(i);
            }
        }

        /// <summary>
        /// Opacity is applied even when comments are off or skipping is on. In that case only
        /// hidden items are destroyed and nothing plays.
        /// </summary>
        public void ShowDanmaku(int scnId, AdvCommandText command) {
            _scnId = scnId;
            _command = command;
            danmakuCanvas.alpha = config.DanmakuOpacity;
            if (!config.DanmakuEnabled || engine.Config.IsSkip) {
                DestoryCachedItem();
                return;
            }

            PreloadDataOrPlay(scnId);
            
        }

        /// <summary>
        /// Destroys only items already hidden by a finished tween or by ClearWaitingItems, so items
        /// still on screen keep scrolling.
        /// </summary>
        public void DestoryCachedItem()
        {
            foreach(GameObject item in cachedItems) {
                if(item != null && !item.activeInHierarchy) {
                    Destroy(item);
                }
            }
        }

        /// <summary>
        /// Rebuilds the current scene's playlist entry from the local database, then shows the
        /// scene again.
        /// </summary>
        public void Replay() {
            if(_scnId > 0 && _command != null) {
                string label = engine.Page.CurrentData.ScenarioLabelData.ScenarioLabel;
                List<DanmakuJsonData> jsonDatas = database.QueryDataList(label, _scnId);
                DanmakuResponseData response = new DanmakuResponseData();
                response.Label = label;
                response.DataList = jsonDatas;
                PlayList.Add(response);

                ShowDanmaku(_scnId, _command);
            }
        }

        /// <summary>
        /// The database is looked up lazily on this object. A playlist hit stops items still in
        /// their start delay and plays from the playlist; a miss goes to the network path.
        /// </summary>
        public void PreloadDataOrPlay(int scnId) {
            if (database == null) {
                database = GetComponent<DanmakuDatabase>();
            }

            if (!PlayList.Contains(scnId)) {
                PreloadThenPlay();
            } else {
                ClearWaitingItems();
                _currentDatas = PlayList.GetLineData(_scnId);
                Play();
            }
        }

        /// <summary>
        /// The command id string that marks text commands in the scenario's command list.
        /// </summary>
        const string IdText = "Text";

        private void PreloadThenPlay() {

            string currentLabel = engine.Page.CurrentData.ScenarioLabelData.ScenarioLabel;
            List<AdvCommand> commands = engine.Page.CurrentData.ScenarioLabelData.CommandList;
            // Scanning starts at the current command and goes forward. Text commands with a
            // nonzero comment id are collected until five are gathered. For example, Text(3),
            // Text(0), Text(7) yields ids 3 and 7.
            int i = commands.IndexOf(_command);

            DanmakuRequestData danmakuRequestDataBody = new DanmakuRequestData();
            danmakuRequestDataBody.Label = currentLabel;

            for (int x = i; x < commands.Count; x++) {

                // At most preloadCount scenes are requested.
                if (danmakuRequestDataBody.Scns.Count >= preloadCount) {
                    break;
                }

                if (commands[x].Id.Equals(IdText)) {
                    var textCommand = commands[x] as AdvCommandText;
                    if(textCommand.Danmaku != 0) {
                        DanmakuRequestScenarioItem danmakuRequestscenarioData = new DanmakuRequestScenarioItem();
                        danmakuRequestscenarioData.Id = textCommand.Danmaku;
                        danmakuRequestscenarioData.CacheTime = -1;

                        danmakuRequestDataBody.Scns.Add(danmakuRequestscenarioData);
                    }
                }
            }

            // Each request carries a fresh nonce and the current Unix time.
            danmakuRequestDataBody.Nonce = StringEncryption.GenerateNonce();
            danmakuRequestDataBody.Time = HLSystem.GetCurrentUnixTime();

            DanmakuRequest danmakuRequest = new DanmakuRequest();
            danmakuRequest.Data = danmakuRequestDataBody;
            danmakuRequest.Url = GetURL;

            // The reply is always added and cached, but playback starts only if the reply covers
            // _scnId as it stands when the reply arrives, which may differ from the scene that was
            // requested. Errors are ignored.
            danmakuNetworkManager.GetDanmaku(danmakuRequest, (DanmakuResponseData response) => {
                PlayList.Add(response);
                if (PlayList.Contains(_scnId)) {
                    ClearWaitingItems();
                    _currentDatas = PlayList.GetLineData(_scnId);
                    Play();
                }
                database.CacheJsonResponse(response);
            }, (DanmakuResponseError errorCode) => {

            });
        }

        /// <summary>
        /// Creates the next comment on a lane and delays its start so it keeps its distance from
        /// the lane's previous item.
        /// </summary>
        private void PlayDanmu(int lineNo) {
            if (_currentDatas.Count <= 0) {
                return;
            }

            DanmakuJsonData danmu = GetNewData();

            var itemObject = GetDanmuGameObject();
            AdvDanmuItem item = itemObject.GetComponent<AdvDanmuItem>();

            item.Init(danmu);
            item.UpdateStartPosition(lineNo);
            // The start handler is what chains the next item on this lane; handlers are attached
            // to each fresh instance.
            item.OnStartAction += OnSubTweenStart;
            item.OnCompleteAction += OnSubTweenComplete;

            AdvDanmuLineOption lineOption = null;
            if(lineNo < _lineOptions.Count) {
                lineOption = _lineOptions[lineNo];
            }
            if(lineOption == null) {
                lineOption = new AdvDanmuLineOption();
                lineOption.lineNo = lineNo;
                lineOption.lastItemMoveSpeed = 0;
                lineOption.lastItemEnterViewTime = 0f;
                lineOption.curTextId = 0;
                _lineOptions.Add(lineOption);
            }

            // By default an item waits until the previous item on the lane has nearly crossed,
            // plus the minimum gap. Two items 80 wide (speed 200, exitViewTime 9.6) give 10 - 9.6
            // + 0.5 = 0.9 s. If the new item is slower, a width-40 item (speed 196) after a
            // width-80 one (enterViewTime 0.4), it waits only 0.4 + 0.5 = 0.9 s. The first item on
            // a lane has no delay.
            float delayTime = item.duration - item.exitViewTime + lineOption.minDelayTime;
            if(item.moveSpeed < lineOption.lastItemMoveSpeed) {
                delayTime = lineOption.lastItemEnterViewTime + lineOption.minDelayTime;
            }
            if(lineOption.curTextId == 0) {
                delayTime = 0;
            }

            Tween tween = item.Play(delayTime);
            // Finished and killed tweens are dropped, so the list holds only live ones.
            playingTweens.RemoveAll(t => !t.IsActive());
            playingTweens.Add(tween);

            // These values are stored after scheduling, so the next item on this lane is compared
            // against this one, and a curTextId above zero enables the delay.
            lineOption.lineNo = item.lineNo;
            lineOption.lastItemMoveSpeed = item.moveSpeed;
            lineOption.lastItemEnterViewTime = item.enterViewTime;
            lineOption.curTextId += 1;
        }

        /// <summary>
        /// Each comment gets a new instance; nothing in the cache is reused.
        /// </summary>
        private GameObject GetDanmuGameObject() {
            GameObject itemObject = Instantiate(itemPrefab, transform);
            cachedItems.Add(itemObject);
            return itemObject;
        }


        /// <summary>
        /// Takes the front entry. Callers make sure the list is not empty first.
        /// </summary>
        private DanmakuJsonData GetNewData() {
            DanmakuJsonData data = _currentDatas[0];
            _currentDatas.RemoveAt(0);
            return data;
        }

        /// <summary>
        /// Fires when an item's delay ends and it begins to move, which is the moment the next item
        /// on that lane is created.
        /// </summary>
        void OnSubTweenStart(int lineNo) {
            PlayDanmu(lineNo);
        }

        void OnSubTweenComplete(int lineNo) {
        }

        /// <summary>
        /// Seeds every lane again from whatever is left in _currentDatas.
        /// </summary>
        public void Restart() {
            Play();
        }

        public void Pause() {
            for(int i = 0; i < playingTweens.Count; i++) {
                playingTweens[i].Pause();
            }
        }

        /// <summary>
        /// Items still in their start delay are killed with completion and hidden, then all hidden
        /// items are destroyed. Items already moving are left to finish.
        /// </summary>
        public void ClearWaitingItems() {
            if(cachedItems == null) {
                return;
            }
            for(int i = 0; i < cachedItems.Count; i++) {
                GameObject obj = cachedItems[i];
                if(obj != null && obj.activeInHierarchy) {
                    AdvDanmuItem item = obj.GetComponent<AdvDanmuItem>();
                    if (item.IsWaiting) {
                        item.TextRectTransform.DOKill(true);
                        item.gameObject.SetActive(false);
                    }
                }
            }

            DestoryCachedItem();
        }

        public void Resume() {
            for (int i = 0; i < playingTweens.Count; i++) {
                playingTweens[i].Play();
            }
        }

        /// <summary>
        /// Destroys every item whatever its state. ClearAll kills the tweens first.
        /// </summary>
        public void ClearItems() {
            for(int i = 0; i < cachedItems.Count; i++) {
                Destroy(cachedItems[i]);
            }
            cachedItems.Clear();
        }

        private bool ContainsKeyword(string content) {
            return searchEx.ContainsAny(content);
        }

        /// <summary>
        /// Fills the sender fields with a fixed name, the current time, the last command's comment
        /// id and the current label before filtering.
        /// </summary>
        public void SendUserDanmaku(DanmakuJsonData data) {
            data.SteamName = "体验用户";
            data.Time = HLSystem.GetCurrentUnixTime();
            data.ScenarioId = _command.Danmaku;
            data.Label = GetCurrentScenarioLabel();

            if (ContainsKeyword(data.Content)) {
                engine.HLEngine.PopupManager.ShowFeedback("SensitiveKeywordError");
                Debug.LogError("Can not send danmaku, It has sensetive keywords");
                return;
            }


            // Without a loaded comment list for the scene, the comment is neither shown nor
            // posted.
            if(_currentDatas == null) {
                Debug.Log("_currentDatas == null return;");
                return;
            }
            // insert first
            if (_currentDatas.Count == 0) {
                _currentDatas.Add(data);

                // Lane 0 shows the user's comment next, after that lane's usual spacing delay. The
                // post callbacks below do nothing.
                PlayDanmu(0);
            }
            else {
                _currentDatas.Insert(0, data);

                PlayDanmu(0);
            }

            danmakuNetworkManager.SendDanmaku(SendURL, data, delegate () {
            }, delegate () {
            });
        }

        public void GetDanmakuData() {

        }

        public string GetCurrentScenarioLabel() {
            return engine.Page.CurrentData.ScenarioLabelData.ScenarioLabel;
        }

        public List<DanmakuJsonData> GetCurrentHistoryDataList() {
            // Uses the last shown command's comment id, so ShowDanmaku must have run first.
            int scnId = _command.Danmaku;
            string label = GetCurrentScenarioLabel();

            return database.QueryDataList(label, scnId);
        }

        public List<DanmakuJsonData> GetHistoryDataList(string label, int scnId) {
            return database.QueryDataList(label, scnId);
        }

        /// <summary>
        /// Kills tracked tweens with completion, destroys all items and forgets lane spacing, so
        /// the next item on each lane starts without delay.
        /// </summary>
        public void ClearAll() {
            for(int i=0;i<playingTweens.Count;i++) {
                playingTweens[i].Kill(true);
            }

            ClearItems();

            _lineOptions.Clear();
        }

        public void OnCanvasOpacityChanged(float configDanmakuOpacity) {
            danmakuCanvas.alpha = configDanmakuOpacity;
        }

    }
}
