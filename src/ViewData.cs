/*
 * Carries a target view index and named parameters to the new view.
 */
using System.Collections.Generic;
using UnityEngine;

public class ViewData {
	private Dictionary<string, object> parameters = new Dictionary<string, object>();
	public ViewIndex fromView;
	public ViewIndex toView = ViewIndex.EMPTY;

	public ViewData()
	{
		toView = ViewIndex.EMPTY;
	}

	public ViewData(ViewIndex toView)
	{
		this.toView = toView;
	}

	public ViewData AddParam(string key, object content)
	{
		parameters[key] = content;	

		return this;
	}

	/// <summary>
	/// A missing key gives default(T), and a stored value of another type makes the cast throw.
	/// </summary>
	public T GetParam<T>(string key)
	{
		if(parameters.ContainsKey(key)) {
			return (T)parameters[key];
		}

		return default(T);
	}
}
