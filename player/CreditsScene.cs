// Credits: the scrolling lines that UICreditsView builds from CREDITS_TEXT, in three styles (text, title, heading).
using UnityEngine;

public static partial class Scenes
{
	static void Credits()
	{
		// LineHeight is the spacing of the lines the view builds, and ScrollSpeed is its rate of
		// scrolling.
		var view = MenuParts.View<UICreditsView>("Credits", false);
		view.CreditsParent = Build.Ui("CreditsParent", view.transform).GetComponent<RectTransform>();
		view.ScrollSpeed = 60f;
		view.LineHeight = 10f;
		// A single Font object is shared by all three styles.
		var font = new Font { name = "Font" };
		// List index is the style: 0 is plain text (size 28, white), 1 is a title (34, gold,
		// 2-unit black outline), 2 is a heading (48, white, 3-unit outline).
		view.Styles = new System.Collections.Generic.List<FormatTextStyle>
		{
			new FormatTextStyle { StyleFont = font, StyleSize = 28, SytleColor = Color.white, Alignment = TextAnchor.UpperCenter },
			new FormatTextStyle { StyleFont = font, StyleSize = 34, SytleColor = new Color(1f, 0.82f, 0f), Alignment = TextAnchor.UpperCenter, Outline = true, OutlineColor = Color.black, OutlineSize = new Vector2(2, -2) },
			new FormatTextStyle { StyleFont = font, StyleSize = 48, SytleColor = Color.white, Alignment = TextAnchor.UpperCenter, Outline = true, OutlineColor = Color.black, OutlineSize = new Vector2(3, -3) },
		};
	}
}
