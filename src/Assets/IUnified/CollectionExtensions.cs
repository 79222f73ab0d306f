/*
 * Small list helpers: FirstIndexWhere scans from index 0 and returns the first index whose element
 * satisfies the predicate, or -1 when none does; ToContainerList wraps each interface value in a
 * new container and returns null for a null input.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.IUnified
{
	public static class CollectionExtensions
	{
		public static int FirstIndexWhere<T>(this IList<T> list, Func<T, bool> predicate)
		{
			for (var i = 0; i < list.Count; i++)
			{
				if (predicate(list[i]))
				{
					return i;
				}
			}
			return -1;
		}

		public static List<TContainer> ToContainerList<TContainer, TInterface>(this IEnumerable<TInterface> interfaces)
			where TContainer : IUnifiedContainer<TInterface>, new()
			where TInterface : class
		{
			return interfaces == null
				? null
				: interfaces.Select(i => new TContainer
				{
					Result = i
				}).ToList();
		}
	}
}
