/*
 * Reads text from a URL or local path inside a coroutine, and overwrites a file in the persistent
 * data folder.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class FileIO : MonoBehaviour {

  public static IEnumerator ReadText(string filePath) {
    string result = string.Empty;
    if (filePath.Contains("://")) {
      var www = new WWW(filePath);
      yield return www;

      // This code get text from "resource"
      result = www.text;
    } else {
      // read saved levels
      result = File.ReadAllText(filePath);
    }
    // Callers take the last yielded value as the text; URL reads first yield the pending request.
    yield return result;
  }

  public static void WriteText(string fileName, string data) {
    string persistentFolder = Application.persistentDataPath;
    FileInfo persistentFile = new FileInfo(persistentFolder + "/" + fileName);
    // Deleting first makes the append below overwrite the file.
    persistentFile.Delete();
    StreamWriter sw = persistentFile.AppendText();
    sw.WriteLine(data);
    sw.Close();
  }
}
