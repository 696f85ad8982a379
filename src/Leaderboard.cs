/*
 * Keeps a top-ten list of names and money in an XML file under the persistent data path. On enable
 * it loads the file and shows the entry panel if the player ended with positive money, otherwise
 * the view panel. Submitting a name adds the score, sorts the list, trims it to ten, saves it and
 * redraws it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine.UI;

public class Leaderboard : MonoBehaviour {

   public List<UserScore> scores;
   public string path;

   public GameObject view;
   public GameObject enter;

   public Text topTenNames;
   public Text topTenMoney;

   public Text userName;

   public void LoadHighScores() {
      // Without a file, scores keeps whatever list it already holds.
      if (File.Exists(path)) {
         XmlSerializer deserializer = new XmlSerializer(typeof(List<UserScore>));
         FileStream stream = new FileStream(path, FileMode.Open);
         scores = deserializer.Deserialize(stream) as List<UserScore>;
         stream.Close();
      } else {
         Debug.LogWarning("No file found.");
      }
   }

   public void SaveHighScores() {
      // An empty list is not written, so an existing file is never replaced with an empty one.
      if (scores.Count > 0) {
         XmlSerializer serializer = new XmlSerializer(typeof(List<UserScore>));
         FileStream stream = new FileStream(path, FileMode.Create);
         serializer.Serialize(stream, scores);
         stream.Close();
         Debug.Log("Saved to " + path);
      }
   }

   public void AddEntry(string name, float money) {
      scores.Add(new UserScore(money, name));
      // Comparing y to x sorts highest money first, so index 10 is the lowest entry.
      scores.Sort((UserScore x, UserScore y) => y.money.CompareTo(x.money));
      if (scores.Count > 10) {
         scores.RemoveAt(10);
      }
      SaveHighScores();
   }

   public UserScore GetEntry(int i) {
      if (scores.Count > i) {
         return scores[i];
      } else {
         // Out-of-range slots return a zero-money placeholder, which PopulateData skips.
         return new UserScore(0, "???");
      }
   }

   void OnEnable() {
      path = Application.persistentDataPath + "/HighScores";
      LoadHighScores();
      if (FindObjectOfType<GameStats>().money > 0) {
         enter.SetActive(true);
         view.SetActive(false);
         PopulateData();
      } else {
         view.SetActive(true);
         enter.SetActive(false);
         PopulateData();
      }
      
   }

   public void SubmitName() {
      AddEntry(userName.text, FindObjectOfType<GameStats>().money);
      view.SetActive(true);
      enter.SetActive(false);

      PopulateData();
   }

   void PopulateData() {
      topTenNames.text = string.Empty;
      topTenMoney.text = string.Empty;

      for (int i = 0; i < 10; i++) {
         UserScore thisUser = GetEntry(i);
         // Entries with zero or less money are left off the list.
         if (thisUser.money > 0) {
            topTenNames.text += (i+1).ToString() + ".  " + GetEntry(i).name + " \n";
            topTenMoney.text += "$" + GetEntry(i).money.ToString("0.00") + "\n";
         }
      }
      // An empty list shows a message instead of blank text.
      if (scores.Count == 0) {
         topTenNames.text = "No high scores!";
      }
   }
}

/// <summary>
/// Public fields let XmlSerializer read and write each entry.
/// </summary>
[System.Serializable]
public struct UserScore {

   public float money;
   public string name;
   public UserScore(float _money, string _name) {
      money = _money;
      name = _name;
   }

}
