/*
 * Caches received comments per scenario and hands out playable copies. Add merges server results
 * into the cache, keyed by scenario id. GetLineData copies one scenario's comments into
 * CurrentScenario, to which a user's own new comment can then be added. Init must run before Add
 * or GetLineData.
 */
using System.Runtime.InteropServices.ComTypes;
using Newtonsoft.Json;
using UnityEngine;

namespace Utage.HL.AdvDanmu
{
    public class DanmuPlayList
    {
        private DanmuScenarioData _currentScenario;
        public DanmuScenarioData CurrentScenario => _currentScenario;

        // 当前播放区中接收的所有弹幕数据
        private DanmakuLabelData _labelData;

        public void Init()
        {
            _labelData = new DanmakuLabelData();
        }

        public void Add(DanmakuResponseData data)
        {
            foreach (var item in data.DataList)
            {
                if (_labelData.ContainsKey(item.ScenarioId))
                {
                    // A scene asked again (or replayed from the cache) keeps each comment id once.
                    if (!_labelData[item.ScenarioId].Exists(d => d.DanmakuId == item.DanmakuId))
                    {
                        _labelData[item.ScenarioId].Add(item);
                    }
                }
                else
                {
                    DanmuScenarioData scenarioData = new DanmuScenarioData();
                    scenarioData.Add(item);
                    _labelData.Add(item.ScenarioId, scenarioData);
                }
            }
        }

        /// <summary>
        /// Returns false before Init instead of reading a null cache.
        /// </summary>
        public bool Contains(int scnId)
        {
            if (_labelData == null)
            {
                return false;
            }
            return _labelData.ContainsKey(scnId);
        }

        public DanmuScenarioData GetLineData(int scnId)
        {
            if (_labelData.ContainsKey(scnId))
            {
                // A copy, as playing takes comments off the queue; the scene can be played again.
                _currentScenario = new DanmuScenarioData();
                _currentScenario.AddRange(_labelData[scnId]);
                return _currentScenario;
            }
            // Returns null for an unknown scenario and leaves CurrentScenario as it was.
            return null;
        }

        /// <summary>
        /// Adds only to the copy made by GetLineData, not to the cache. It needs GetLineData to
        /// have run first, and the comment does not appear in the next copy of that scenario.
        /// </summary>
        public void AddDataToCurrentScenario(DanmakuJsonData jsonData)
        {
            _currentScenario.Add(jsonData);
        }
    }
}
