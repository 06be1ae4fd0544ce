/*
 * Builds scrolling credits from a localized XML string. Each Text element becomes a UI Text under
 * CreditsParent, and the elements stack downward. A running Offset drops by each measured text
 * height plus spacing. Update scrolls the parent upward and snaps it back once the content has
 * moved past the end. FormatTextStyle holds the font, size, colour, alignment and optional
 * outline, and each Text element picks one by index.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Serializable so the Styles list can be edited in the inspector.
/// </summary>
[Serializable]
public class FormatTextStyle
{
    public Font StyleFont;
    public int StyleSize;
    public Color SytleColor;
    public TextAnchor Alignment;

    public bool Outline;
    public Color OutlineColor;
    public Vector2 OutlineSize;
}


public class UICreditsView : UISceneView
{
    public RectTransform CreditsParent;
    public float ScrollSpeed;
    public List<FormatTextStyle> Styles;

    /// <summary>
    /// Running vertical position for the next line. It grows more negative as lines are added, and
    /// its final value sets how far the credits scroll.
    /// </summary>
    protected float Offset;
    public float LineHeight = 10f;

    protected override void Initialize()
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(Language.Get("CREDITS_TEXT"));

        int styleIndex = 0;
        // spaces is reset to 1 for every Text element, so an element without a space attribute
        // gets one line of gap.
        int spaces = 1;

        foreach (XmlElement element in doc.DocumentElement)
        {
            switch (element.Name)
            {
                case "Text":
                    FormatTextStyle st = Styles[0];
                    spaces = 1;
                    if (element.HasAttribute("style"))
                    {
                        // A style attribute that is not a number leaves the first style in use. A
                        // number outside the list throws.
                        if (int.TryParse(element.GetAttribute("style"), out styleIndex))
                        {
                            st = Styles[styleIndex];
                        }
                    }

                    if (element.HasAttribute("space"))
                    {
                        // A failed parse sets spaces to 0, so a non-numeric space attribute gives
                        // no gap.
                        int.TryParse(element.GetAttribute("space"), out spaces);
                    }

                    // With LineHeight 10, space 2 and a measured height of 40, Offset moves down
                    // by 60 for the next element.
                    Offset -= LineHeight * spaces + CreateText(element.InnerText, Offset, st).y;

                    break;
                case "Sprite":
                    break;
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        CreditsParent.anchoredPosition += new Vector2(0, Time.deltaTime * ScrollSpeed);

        // With Offset at -3000, the parent resets once its y passes 3920 and restarts at -100.
        if (CreditsParent.anchoredPosition.y > -Offset + 920)
        {
            CreditsParent.anchoredPosition = new Vector2(0, -100);
        }
    }

    protected Vector2 CreateText(string text, float offset, FormatTextStyle style)
    {
        // The Text component brings a RectTransform with it, so the cast below works.
        GameObject newText = new GameObject("CreditsText", new Type[] { typeof(Text) }) ;

        newText.transform.SetParent(CreditsParent, false);

        RectTransform t = newText.transform as RectTransform;

        // Top-centre anchor and pivot make offset measure downward from the parent's top edge.
        t.anchorMax = t.anchorMin = new Vector2(0.5f, 1);
        t.pivot = new Vector2(0.5f, 1);
        t.anchoredPosition = new Vector2(0, offset);
        // The 1280 width matches the measuring box in GetTextSize. The ContentSizeFitter then
        // takes over the height.
        t.sizeDelta = new Vector2(1280, style.StyleSize);

        ContentSizeFitter fitter = newText.AddComponent<ContentSizeFitter>();
        fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        fitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;

        Text txt = newText.GetComponent<Text>();
        txt.color = style.SytleColor;
        txt.font = style.StyleFont;
        txt.fontSize = style.StyleSize;
        txt.alignment = style.Alignment;
        txt.horizontalOverflow = HorizontalWrapMode.Overflow;
        // Best fit may shrink the text by up to 4 points below the style size.
        txt.resizeTextForBestFit = true;
        txt.resizeTextMinSize = style.StyleSize - 4;
        txt.resizeTextMaxSize = style.StyleSize;
        txt.text = text.Replace("\\n", "\n");
        

        if (style.Outline)
        {
            Outline ol = newText.AddComponent<Outline>();
            ol.effectColor = style.OutlineColor;
            ol.effectDistance = style.OutlineSize;
        }

        // The returned size comes from a separate measurement, not from the Text component's own
        // layout.
        return GetTextSize(txt.text, style);
    }

    protected Vector2 GetTextSize(string text, FormatTextStyle style)
    {
        // Wraps inside a 1280-wide box and lets the height overflow, so the returned height counts
        // every wrapped line.
        var settings = new TextGenerationSettings()
        {
            font = style.StyleFont,
            fontSize = style.StyleSize,
            textAnchor = style.Alignment,
            color = style.SytleColor,
            lineSpacing = 0.96f,
            generationExtents = new Vector2(1280, 200),
            pivot = Vector2.zero,
            richText = true,
            fontStyle = FontStyle.Normal,
            horizontalOverflow = HorizontalWrapMode.Wrap,
            verticalOverflow = VerticalWrapMode.Overflow,
            updateBounds = true,
            resizeTextForBestFit = true,
            resizeTextMinSize = 10,
            resizeTextMaxSize = style.StyleSize,
        };

        TextGenerator gen = new TextGenerator();

        gen.Populate(text, settings);

        return new Vector2(gen.rectExtents.width, gen.rectExtents.height);
    }
}
