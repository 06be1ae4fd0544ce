// Stand-in for UnityEngine TextGenerator, TextGenerationSettings, FontStyle, TextAnchor and the wrap modes (Unity
// engine API, not rebuilt): a plain measure with no glyphs: a character is half the font size wide, a line is
// fontSize * lineSpacing high, words wrap at the generation width, '\n' breaks lines.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
	public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
	public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

	public struct TextGenerationSettings
	{
		public Font font;
		public Color color;
		public int fontSize;
		public float lineSpacing;
		public bool richText;
		public FontStyle fontStyle;
		public bool resizeTextForBestFit;
		public int resizeTextMinSize;
		public int resizeTextMaxSize;
		public TextAnchor textAnchor;
		public HorizontalWrapMode horizontalOverflow;
		public VerticalWrapMode verticalOverflow;
		public Vector2 generationExtents;
		public Vector2 pivot;
		public bool updateBounds;
	}

	public sealed class TextGenerator
	{
		static readonly Regex tags = new Regex("</?(b|i|color|size|material)(=[^>]*)?>");
		Rect extents;

		public TextGenerator() { }

		public Rect rectExtents { get { return extents; } }

		// Best fit (only with Wrap and Truncate, as Unity ignores it when text may overflow) takes the largest size
		// from resizeTextMaxSize down to resizeTextMinSize whose lines fit the extents; Truncate drops the lines
		// that do not fit the extents' height.
		public bool Populate(string str, TextGenerationSettings settings)
		{
			var text = str ?? "";
			if (settings.richText) text = tags.Replace(text, "");
			var wrap = settings.horizontalOverflow == HorizontalWrapMode.Wrap;
			var truncate = settings.verticalOverflow == VerticalWrapMode.Truncate;
			var spacing = settings.lineSpacing == 0f ? 1f : settings.lineSpacing;
			var size = settings.fontSize;
			List<string> lines = Lines(text, size, wrap, settings.generationExtents.x);
			if (settings.resizeTextForBestFit && wrap && truncate)
			{
				size = settings.resizeTextMinSize;
				for (var s = settings.resizeTextMaxSize; s >= settings.resizeTextMinSize; s--)
				{
					var ls = Lines(text, s, wrap, settings.generationExtents.x);
					if (ls.Count * s * spacing <= settings.generationExtents.y + 1e-3f) { size = s; break; }
				}
				lines = Lines(text, size, wrap, settings.generationExtents.x);
			}
			var lineHeight = size * spacing;
			if (truncate && lineHeight > 0f)
			{
				var fit = (int)Math.Floor(settings.generationExtents.y / lineHeight + 1e-4f);
				if (lines.Count > fit) lines = lines.Take(Math.Max(fit, 0)).ToList();
			}
			var width = lines.Count == 0 ? 0f : lines.Max(l => l.TrimEnd(' ').Length) * 0.5f * size;
			var height = lines.Count * lineHeight;
			extents = new Rect(-settings.pivot.x * width, -settings.pivot.y * height, width, height);
			return true;
		}

		static List<string> Lines(string text, int fontSize, bool wrap, float maxWidth)
		{
			var lines = new List<string>();
			if (text.Length == 0) return lines;
			var charWidth = 0.5f * fontSize;
			var perLine = charWidth > 0f ? Math.Max(1, (int)Math.Floor(maxWidth / charWidth + 1e-4f)) : int.MaxValue;
			foreach (var paragraph in text.Split('\n'))
			{
				if (!wrap || paragraph.Length <= perLine) { lines.Add(paragraph); continue; }
				var line = "";
				foreach (var w in paragraph.Split(' '))
				{
					var word = w;
					var joined = line.Length == 0 ? word : line + " " + word;
					if (joined.TrimEnd(' ').Length <= perLine) { line = joined; continue; }
					if (line.Length > 0) lines.Add(line);
					while (word.Length > perLine) { lines.Add(word.Substring(0, perLine)); word = word.Substring(perLine); }
					line = word;
				}
				lines.Add(line);
			}
			return lines;
		}
	}
}
