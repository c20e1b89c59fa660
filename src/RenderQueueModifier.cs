using UnityEngine;

/// <summary>
/// Keeps the renderers under this object (an effect or model) drawn just in front of or behind the
/// panel of the target widget, following that panel's render queue as windows open and close.
/// </summary>
public class RenderQueueModifier : MonoBehaviour
{
	public enum RenderType
	{
		FRONT,
		BACK,
	}

	public UIWidget m_target;
	public RenderType m_type;

	void LateUpdate()
	{
		UIPanel panel = m_target ? m_target.GetComponentInParent<UIPanel>() : null;
		if (panel == null)
		{
			return;
		}
		int rq = panel.startingRenderQueue + (m_type == RenderType.FRONT ? 1 : -1);
		// SetRenderQ makes new materials, so it runs only when a renderer is off that queue (the
		// panel's queue moved, or opening a window reset the queues under it).
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
		{
			if (r.sharedMaterial != null && r.sharedMaterial.renderQueue != rq)
			{
				NGUIUtils.SetRenderQ(gameObject, rq);
				return;
			}
		}
	}
}
