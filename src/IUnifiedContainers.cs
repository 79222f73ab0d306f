/*
 * Presents a list of containers as a live IList of the interface values they hold. The list is
 * fetched through the getList delegate on every call, so each operation works on whatever list the
 * delegate returns at that moment. Writes wrap values in new containers, and reads unwrap them,
 * turning null containers into null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.IUnified;

public class IUnifiedContainers<TContainer, TInterface> : IList<TInterface>
	where TContainer : IUnifiedContainer<TInterface>, new()
	where TInterface : class
{
	private readonly Func<IList<TContainer>> _getList;

	public IUnifiedContainers(Func<IList<TContainer>> getList)
	{
		_getList = getList;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public int Count
	{
		get { return _getList().Count; }
	}

	public bool IsReadOnly
	{
		get { return _getList().IsReadOnly; }
	}

	public IEnumerator<TInterface> GetEnumerator()
	{
		return _getList().Select(c => c == null
			                              ? (TInterface) null
			                              : c.Result)
			.GetEnumerator();
	}

	public void Add(TInterface item)
	{
		_getList().Add(new TContainer
		{
			Result = item
		});
	}

	public void Clear()
	{
		_getList().Clear();
	}

	public bool Contains(TInterface item)
	{
		return IndexOf(_getList(), item) >= 0;
	}

	public void CopyTo(TInterface[] array, int arrayIndex)
	{
		var list = _getList()
			.Select(c => c == null
				             ? (TInterface) null
				             : c.Result);

		var results = list.ToList();

		// Copies the unwrapped values into array starting at arrayIndex, so the array must have
		// room for Count items from that position.
		Array.Copy(results.ToArray(), 0, array, arrayIndex, results.Count);
	}

	public bool Remove(TInterface item)
	{
		var list = _getList();

		var index = IndexOf(list, item);
		if (index < 0) return false;

		list.RemoveAt(index);
		return true;
	}

	public int IndexOf(TInterface item)
	{
		return IndexOf(_getList(), item);
	}

	public void Insert(int index, TInterface item)
	{
		_getList().Insert(index, new TContainer
		{
			Result = item
		});
	}

	public void RemoveAt(int index)
	{
		_getList().RemoveAt(index);
	}

	public TInterface this[int index]
	{
		get
		{
			var container = _getList()[index];
			return container == null
				       ? (TInterface) null
				       : container.Result;
		}
		set
		{
			_getList()[index] = new TContainer
			{
				Result = value
			};
		}
	}

	/// <summary>
	/// Compares Result by reference; a null item matches both a null container and a container
	/// holding null, so in [A, null, B] looking up null gives 1.
	/// </summary>
	private static int IndexOf(IList<TContainer> list, TInterface item)
	{
		return list.FirstIndexWhere(c =>
		{
			if (item == null)
			{
				return c == null || c.Result == null;
			}
			return c != null && c.Result == item;
		});
	}
}
