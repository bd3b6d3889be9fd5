/*
 * Packs the user, item, stage and achievement save strings into one JSON object for cloud backup,
 * and unpacks such an object back into each system.
 */
using UnityEngine;

namespace SOLVITIX {
	public class SaveDataMgr {
    public const  string  CLOUD_SAVE_FILE_NAME  =       "cloud_save.dat";

		[System.Serializable]
		public struct CloudData {
      public string  user;
      public string  item;
      public string  stage;
      public string  achievement;
		};

    public static string SaveDataToCloudData() {
      CloudData data      = new CloudData();
      data.user           = User.SaveDataToString();
		  data.item           = Item.SaveDataToString();
		  data.stage          = Stage.SaveDataToString();
		  data.achievement    = Achievement.SaveDataToString();
      return JsonUtility.ToJson(data);
    }

    public static void CloudDataToSaveData(string _data) {
      if(string.IsNullOrEmpty(_data)) {
        return;
      }

      // Each section is handed on in turn. For Item and Stage, an empty section is skipped and
      // leaves local data unchanged, while a non-empty one replaces the data and saves it at once.
      CloudData data      = JsonUtility.FromJson<CloudData>(_data);
      User.StringToSaveData(data.user);
		  Item.StringToSaveData(data.item);
		  Stage.StringToSaveData(data.stage);
		  Achievement.StringToSaveData(data.achievement);
    }
	};
}
