/*
 * Checks the rules under the level's jobs: when the interaction prompt shows or hides, how an
 * interaction without the key item ends, what an unreadable button texture logs, and how the
 * subtitle parser loads, parses and answers time queries. Each test starts on a fresh level from
 * LevelTest, drives it with Program lines, and then reads the prompt or the captured console
 * output.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The rules under the jobs: interaction filters, the key item, and the subtitle parser.</summary>
public class RuleTests : LevelTest
{
    [Fact]
    public void Interaction_takes_tagged_targets_inside_half_the_fov_and_needs_the_key_item()
    {
        // Turning right for this long puts a tagged target in view, which the prompt confirms.
        Run("0.8 LookX=4");
        Assert.True(PromptShown);
        // A wall between blocks the target, off centre and dead ahead.
        GameObject wall = Level.Make("Wall", new Vector3(1, 1.5f, 0), layer: Level.Ground);
        Level.Box(wall, new Vector3(0.1f, 3, 3));
        // A short step is enough for the new wall to hide the prompt.
        Run("0.02");
        Assert.False(PromptShown);
        Run("0.1 LookX=4");
        Assert.False(PromptShown);
        Object.Destroy(wall);
        // With the wall gone, turning left brings the prompt back, turning further left loses it
        // and turning right regains it, so the target must sit within a band around the view
        // centre.
        Run("0.1 LookX=-4");
        Assert.True(PromptShown);
        Run("0.1 LookX=-4");
        Assert.False(PromptShown);
        Run("0.1 LookX=4");
        Assert.True(PromptShown);
        // The aim is unchanged, so only the lost tag can hide the prompt.
        GameObject.Find("Meat").tag = "Untagged";
        Run("0.02");
        Assert.False(PromptShown);
        // This interaction must print neither a slice nor a scene switch, and the prompt must read
        // the grinder text.
        string used = Run("0.4 LookX=-4", "0.1 Interact");
        Assert.Equal("Feed the grinder", Level.promptText.text);
        Assert.DoesNotContain("slice", used);
        Assert.DoesNotContain("Requested switch", used);
    }

    [Fact]
    public void A_button_with_an_unreadable_texture_logs_its_error()
    {
        // The next step must log both error lines.
        Level.playButton.sprite.texture.isReadable = false;
        string log = Run("0.02");
        Assert.Contains("Error: Texture 'PlayButton' is not readable.", log);
        Assert.Contains("Error: This script need an Image with a readbale Texture2D to work.", log);
    }

    [Fact]
    public void SRTParser_loads_from_a_resource_path_or_logs_a_missing_one()
    {
        Assert.StartsWith("Morning.", new SRTParser("intro").GetForTime(1).Text);
        SRTParser missing = null;
        // A missing resource prints the null-file message yet still builds a parser whose lookups
        // return null.
        Assert.Contains("Subtitle file is null", Capture(() => missing = new SRTParser("missing")));
        Assert.Null(missing.GetForTime(0));
    }

    [Fact]
    public void SRTParser_reads_index_time_and_text_skipping_what_is_not_a_block()
    {
        // In block 2 the untimed line is passed over and 00:01:02,500 becomes 62.5 seconds; text
        // lines are ended with "\r\n" except the file's last.
        List<SubtitleBlock> blocks = SRTParser.Load(new TextAsset(
            "junk\n\n1\n00:00:01,500 --> 00:00:03,000\nHello\nthere\n\n2\nno time here\n00:01:02,500 --> 00:01:04,000\nLast line"));
        Assert.Equal(2, blocks.Count);
        Assert.Equal(1, blocks[0].Index);
        Assert.Equal(1.5, blocks[0].From, 6);
        Assert.Equal(3.0, blocks[0].To, 6);
        Assert.Equal(1.5, blocks[0].Length, 6);
        Assert.Equal("Hello\r\nthere\r\n", blocks[0].Text);
        Assert.Equal(2, blocks[1].Index);
        Assert.Equal(62.5, blocks[1].From, 6);
        Assert.Equal("Last line", blocks[1].Text);
    }

    [Fact]
    public void SRTParser_gives_blank_between_cues_one_block_a_call_and_null_after_the_last()
    {
        // Cues run from 1 to 2 and 3 to 4 seconds: gaps give Blank, and any time after 4 gives
        // null.
        var parser = new SRTParser(new TextAsset("1\n00:00:01,000 --> 00:00:02,000\nA\n\n2\n00:00:03,000 --> 00:00:04,000\nB"));
        Assert.Same(SubtitleBlock.Blank, parser.GetForTime(0.5f));
        Assert.Equal("A\r\n", parser.GetForTime(1.5f).Text);
        Assert.Same(SubtitleBlock.Blank, parser.GetForTime(2.5f));
        Assert.Equal("B", parser.GetForTime(3.5f).Text);
        Assert.Null(parser.GetForTime(4.5f));
        Assert.Null(parser.GetForTime(9));
    }
}
