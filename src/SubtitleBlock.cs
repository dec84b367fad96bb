/*
 * Holds one subtitle entry: index, start and end in seconds, a derived length and text. Blank is
 * one shared empty entry, created on first access.
 */
using UnityEngine;
using System;

public class SubtitleBlock
{
    public int Index { get; private set; }
    public double Length { get; private set; }
    public double From { get; private set; }
    public double To { get; private set; }
    public string Text { get; private set; }

    private static SubtitleBlock _blank;
    public static SubtitleBlock Blank
    {
        get
        {
            return _blank ?? (_blank = new SubtitleBlock(0, 0, 0, string.Empty));
        }
    }

    public SubtitleBlock(int index, double from, double to, string text)
    {
        Index = index;
        From = from;
        To = to;
        // E.g. from 1.5 to 4 gives a Length of 2.5.
        Length = to - from;
        Text = text;
    }
}
