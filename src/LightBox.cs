/*
 * Exposes its render texture statically through whichever LightBox ran Awake last.
 */
using UnityEngine;

public class LightBox : iMono
{
	static LightBox _instance;
	
	public RenderTexture renderTexture;
	public Transform subjectContainer_T;

	public static RenderTexture GetRenderTexture ()
	{
		return _instance.renderTexture;
	}

	void Awake ()
	{
		_instance = this;
	}

}
