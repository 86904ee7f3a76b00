/*
 * Each frame, the target toggle is enabled only while the Utage engine's current page allows
 * skipping; if no engine is assigned, the scene's engine is looked up instead.
 */
using UnityEngine;
using Utage;
using UnityEngine.UI;

/// <summary>
/// スキップ可能状態の管理
/// </summary>
[AddComponentMenu("Utage/TemplateUI/SkipButtonState")]
public class UtageUguiSkipButtonState : MonoBehaviour
{
	[SerializeField]
	AdvEngine engine;
	public AdvEngine Engine
	{
		get { return engine ?? (engine = FindObjectOfType<AdvEngine>()); }
	}

	public Toggle target;
	void Update()
	{
		if (target == null) return;
		target.interactable = Engine.Page.EnableSkip();
	}
}
