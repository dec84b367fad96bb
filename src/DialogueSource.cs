/*
 * Plays one dialogue clip on every listed audio source at once and shows its subtitles through the
 * shared SubtitleDisplay. When dialogueLength is positive, it invokes onDialogueFinish that many
 * seconds later. Playback starts in Start when playOnStart is set, or whenever PlayDialogue is
 * called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(AudioSource))]
public class DialogueSource : MonoBehaviour
{
    public AudioSource[] sources;
    public AudioClip dialogue;
    public TextAsset subtitles;
    public bool playOnStart;

    public float dialogueLength;
    public UnityEvent onDialogueFinish;

    private void Start()
    {
        if (playOnStart)
            PlayDialogue();
    }

    public void PlayDialogue()
    {
        // With dialogueLength 0 or less the finish event never fires, and each call starts its own
        // timer, so two calls fire it twice.
        if (dialogueLength > 0)
            StartCoroutine(DialogueFinish());
        foreach (AudioSource s in sources)
            s.PlayOneShot(dialogue);
        SubtitleDisplay.Instance.DisplayNewSubtitle(subtitles, transform);
    }

    IEnumerator DialogueFinish()
    {
        yield return new WaitForSeconds(dialogueLength);
        onDialogueFinish.Invoke();
    }
}
