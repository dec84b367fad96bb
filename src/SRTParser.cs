/*
 * Parses SubRip subtitle text into SubtitleBlock entries and hands them out by playback time. Load
 * runs a three-state line machine: an integer index line, a "from --> to" time line, then text
 * lines up to a blank line or the end of the file. GetForTime treats the list as a queue, dropping
 * the head once its end time has passed, so it expects times that never decrease.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class SRTParser
{
    /// <summary>
    /// Consumed by GetForTime; null when the asset was missing.
    /// </summary>
    List<SubtitleBlock> _subtitles;

    public SRTParser(string textAssetResourcePath)
    {
        _subtitles = Load(Resources.Load<TextAsset>(textAssetResourcePath));
    }

    public SRTParser(TextAsset textAsset)
    {
        _subtitles = Load(textAsset);
    }

    public static List<SubtitleBlock> Load(TextAsset textAsset)
    {
        if (textAsset == null) { Debug.LogError("Subtitle file is null"); return null; }
        // All three line-ending styles are split; "\r\n" comes first so that it counts as one
        // break, not two.
        var lines = textAsset.text.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
        eReadState rs = eReadState.Index;

        List<SubtitleBlock> ret = new List<SubtitleBlock>();

        int index = 0;
        double from = 0;
        double to = 0;
        string text = string.Empty;

        for (int i = 0; i < lines.Length; i++)
        {
            var l = lines[i];

            switch (rs)
            {
                case eReadState.Index:
                {
                    // Lines that are not an integer, such as extra blank lines, are skipped until
                    // an index appears.
                    if (!int.TryParse(l, out index))
                    {
                        continue; 
                    }
                    rs = eReadState.Time;
                }break;
                case eReadState.Time:
                {
                    // SRT puts a comma before milliseconds; swapping in a dot lets TimeSpan parse
                    // it, e.g. "00:01:02,500" gives 62.5 seconds.
                    l = l.Replace(',', '.');
                    var split = l.Split(new string[] { "-->" }, StringSplitOptions.RemoveEmptyEntries);
                    if (split.Length != 2)
                    {
                        // A bad time line leaves the state at Time, so the following lines are
                        // tried as time lines.
                        continue;
                    }

                    TimeSpan from_ts;
                    TimeSpan to_ts;
                    if(!(TimeSpan.TryParse(split[0], out from_ts) && TimeSpan.TryParse(split[1], out to_ts)))
                    {
                        continue;
                    }

                    from = from_ts.TotalSeconds;
                    to = to_ts.TotalSeconds;

                    rs = eReadState.Text;
                }break;
                case eReadState.Text:
                {
                    // Multi-line text is joined with CRLF.
                    if (text != string.Empty) { text += "\r\n"; }
                    text += l;
                    // The closing blank line is appended too, so a block's Text ends with a
                    // trailing CRLF; a time line with no text after it at the end of the file adds
                    // no block.
                    if (string.IsNullOrEmpty(l) || i == lines.Length - 1)
                    {
                        ret.Add(new SubtitleBlock(index, from, to, text));
                        text = string.Empty;
                        rs = eReadState.Index;
                    }
                }break;
            }
        }

        return ret;
    }

    public SubtitleBlock GetForTime(float time)
    {
        if (_subtitles != null && _subtitles.Count > 0)
        {
            SubtitleBlock current = _subtitles[0];
            // At most one block is dropped per call, so after a jump past several blocks the queue
            // catches up one block per call.
            if (time >= current.To)
            {
                _subtitles.RemoveAt(0);
                if (_subtitles.Count == 0) { return null; }
                current = _subtitles[0];
            }

            if (current.From > time)
            {
                // In a gap between blocks, Blank (empty text) is returned, because null means
                // every subtitle has been used.
                return SubtitleBlock.Blank;
            }

            return current;
        }

        return null;
    }

    enum eReadState
    {
        Index,
        Time,
        Text
    }
}
