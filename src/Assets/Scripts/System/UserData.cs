/*
 * Defines the shape of saved progress: flags stored as "0"/"1" strings or bools, and per-image
 * MapData holding a clear flag and one "0"/"1" entry per grid cell. The constructor builds
 * defaults from ImageInfoManager's tables, so those must be filled before any UserData is created.
 */
using System.Collections.Generic;
using UnityEngine;

public class UserData {
    public bool no_ads = false;
    public bool isAutoLogin = true;
    public Dictionary<string, MapData> mapData = new Dictionary<string, MapData>();
    public string isHiddenOpen = "0";
    public string isEnding = "0";

    public UserData() {
        foreach (var obj in ImageInfoManager.Instance.normalImageInfoContainer) {
            List<string> completeDivision = null;

            // A 1x1 grid passes null, which leaves MapData's empty list; a 3x2 grid gets six "0"
            // entries.
            if(obj.Value.gridByCellCount != Vector2.one) {
                completeDivision = new List<string>();
                for(int i=0; i < obj.Value.gridByCellCount.x * obj.Value.gridByCellCount.y; i++) {
                    completeDivision.Add("0");
                }
            }
            mapData.Add(obj.Key, new MapData("0", completeDivision));
        }

        foreach (var obj in ImageInfoManager.Instance.bigImageInfoContainer) {
            List<string> completeDivision = new List<string>();
            for (int i = 0; i < obj.Value.gridByCellCount.x * obj.Value.gridByCellCount.y; i++) {
                // Key "10001" starts with every cell "1" except indices 11, 12 and 13.
                if(obj.Key.Equals("10001")) {
                    if(i == 11 || i == 12 || i == 13) {
                        completeDivision.Add("0");
                    }
                    else {
                        completeDivision.Add("1");
                    }
                }
                else {
                    completeDivision.Add("0");
                }
                
            }
            mapData.Add(obj.Key, new MapData("0", completeDivision));
        }
    }
}

public class MapData {
    public List<string> completeDivision = new List<string>();
    public string isClear = "0";

    public MapData(string isClear, List<string> completeDivision = null) {
        this.isClear = isClear;
        // A null argument keeps the field's empty list, so completeDivision is never null.
        if (completeDivision != null) {
            this.completeDivision = completeDivision;
        }
    }
}
