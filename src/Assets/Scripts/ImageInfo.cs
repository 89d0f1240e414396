/*
 * Holds one picture's data as ImageInfoManager fills it: grid and cell size, the width and height
 * derived from them, the sprite, blank settings, and texts keyed by language.
 */
using System.Collections.Generic;
using UnityEngine;

public class ImageInfo {
	public int size;
	public int width;
	public int height;
	public Sprite sprite;
	public Vector2 gridByCellCount = Vector2.one;
	public float blankAlphaValue;
	public Color32 blankColorValue;
	public Dictionary<SystemLanguage, string> name = new Dictionary<SystemLanguage, string>();
	public Dictionary<SystemLanguage, string> contents = new Dictionary<SystemLanguage, string>();
}
