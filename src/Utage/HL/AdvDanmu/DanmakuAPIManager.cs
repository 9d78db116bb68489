/*
 * Declares plain data holders: an empty manager class, and a private list of items that each pair
 * a url with an update string.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine.Networking;

namespace Utage.HL.AdvDanmu
{
    public class DanmuAPIManager
    {
    }

    public class DanmuAPI
    {
        private List<DanmuAPIItem> pages = new List<DanmuAPIItem>();


    }

    public class DanmuAPIItem
    {
        public string url;
        
        public string update;
    }


}
