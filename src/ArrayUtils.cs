/*
 * Resizes a list in place to exactly count items: it creates the list if it is null, trims surplus
 * items from the end, or pads with newly constructed items.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ArrayUtils
{
	public static void InitList<T>(ref List<T> list, int count)
	{
		if (list == null)
			list = new List<T>();
		if (list.Count > count)
		{
			for (int i = list.Count - count; i > 0; i--)
				list.RemoveAt(list.Count - 1);
		}
		else
		{
			Type t = typeof(T);
			int c = count - list.Count;
			for (int j = 1; j <= c; j++)
			{
				// T must have a parameterless constructor, or CreateInstance throws.
				T itm = (T)Activator.CreateInstance(t);
				list.Add(itm);
			}
		}
	}
}
