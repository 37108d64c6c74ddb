/*
 * Serializable pair of a rope's length and its break limit.
 */
using System;

[Serializable]
public class RopeSetting
{
	public float length;

	public float breakLimit;
}
