/*
 * Strips characters from an InputField's text every frame so the typed name can be used as a file
 * name. It removes slashes, colons, semicolons, commas, wildcards, quotes, angle brackets, pipes
 * and dots. Dropping dots also keeps users from typing an extension, since Load appends its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputFileName : MonoBehaviour
{
  void Update()
  {
    // ファイル名に使えない文字を取り除く
    var inputField = GetComponent<InputField>();
    inputField.text = inputField.text.Replace("\\", string.Empty);
    inputField.text = inputField.text.Replace("/", string.Empty);
    inputField.text = inputField.text.Replace(":", string.Empty);
    inputField.text = inputField.text.Replace(";", string.Empty);
    inputField.text = inputField.text.Replace(",", string.Empty);
    inputField.text = inputField.text.Replace("*", string.Empty);
    inputField.text = inputField.text.Replace("?", string.Empty);
    inputField.text = inputField.text.Replace(@"""", string.Empty);
    inputField.text = inputField.text.Replace("<", string.Empty);
    inputField.text = inputField.text.Replace(">", string.Empty);
    inputField.text = inputField.text.Replace("|", string.Empty);
    inputField.text = inputField.text.Replace(".", string.Empty);
  }
}
