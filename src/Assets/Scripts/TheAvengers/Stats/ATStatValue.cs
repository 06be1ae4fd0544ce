/*
 * Serializable holder for one stat's total, saved by ATManager.
 */
using System;

[Serializable]
public class ATStatValue
{
	public int TotalValue;
}
