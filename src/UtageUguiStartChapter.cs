using UnityEngine;
using Utage;
using UnityEngine.UI;

/// <summary>
/// シナリオを開始する処理サンプル
/// </summary>
[AddComponentMenu("Utage/TemplateUI/StartChapter")]
public class UtageUguiStartChapter : MonoBehaviour
{
}
