/*
 * Serializable holder that pairs an interface-typed value with the Unity Object field from its
 * base; Result and Object each fill themselves from the other side when theirs is null.
 */
using UnityEngine;

[System.Serializable]
public abstract class IUnifiedContainer<TResult> : IUnifiedContainerBase.IUnifiedContainerBase where TResult : class
{
	private TResult _result = default (TResult);

	public TResult Result
	{
		get { return _result != null ? _result : (_result = ObjectField as TResult); }
		set
		{
			_result = value;
			ObjectField = _result as Object;
		}
	}

	public Object Object
	{
		get
		{
			return ObjectField != null
				       ? ObjectField
				       : (ObjectField = _result as Object);
		}
	}
}
