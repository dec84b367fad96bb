/*
 * Picks what the player is looking at each frame and handles prompts and interaction.
 * InteractUpdate first casts a ray from the gaze, lengthened when looking down. It then scans
 * nearby colliders inside a view cone, smallest angle first, and the first unblocked collider
 * tagged Interactable replaces the ray result. UpdateTarget swaps the highlight and prompt when
 * the target changes or repaintPrompts is set, and Deselect clears both. The hands Animator's
 * ItemType integer selects which item model is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;
using UnityEngine.UI;

public class CharacterInteraction : MonoBehaviour
{
    public Animator fpsHands;
    /// <summary>
    /// AutoDrop on the animation event receiver clears this, and AutoPickup replays the pickup
    /// animation for it.
    /// </summary>
    [HideInInspector] public HeldItem item;

    [SerializeField] private LayerMask interactLayers;
    [SerializeField] private LayerMask blockLayers;
    /// <summary>
    /// Full cone angle in degrees; candidates must lie within half of it from the gaze direction.
    /// </summary>
    [SerializeField] private float fov = 30;
    public GameObject[] itemModels;

    [SerializeField] private Transform gaze;
    [SerializeField] private float distance;
    [SerializeField] private float lookDownModifier;
    [SerializeField] private AnimationCurve lookDownCurve;

    [SerializeField] private InteractField field;

    private ICInteractable currentTarget;

    //Hints
    [HideInInspector] public List<string> passwords = new List<string>();
    /// <summary>
    /// When set, the next UpdateTarget rebuilds the prompt even for an unchanged target and then
    /// clears this flag.
    /// </summary>
    [HideInInspector] public bool repaintPrompts;

    private void Awake()
    {
        DeactivatePrompts();
    }

    public void AutoPickup()
    {
        if (item != null)
        {
            fpsHands.SetInteger("ItemType",item.itemType);
            fpsHands.SetTrigger("PickUp");
        }
    }

    public void InteractUpdate(CharacterInput input)
    {
        if (fpsHands) FPSHandsUpdate();

        bool prompted = false;

        RaycastHit hit;

        // Angle between the gaze and the character's up, where 90 is level and 180 is straight
        // down.
        float angle = Vector3.Angle(gaze.forward, transform.up);

        float dist = distance;

        if (angle > 90)
        {
            // Looking down maps 90..180 degrees to 0..1 on the curve; for example, 135 degrees
            // evaluates the curve at 0.5 and adds that amount to the reach.
            dist += lookDownCurve.Evaluate((angle - 90) / 90);
        }

        // A direct ray hit is taken first, but a target found by the sphere pass below replaces
        // it. Nothing on blockLayers may stand in front of the hit.
        if (Physics.Raycast(gaze.position, gaze.forward, out hit, dist, interactLayers) && !Physics.Linecast(gaze.position, hit.point, blockLayers))
        {
            UpdateTarget(hit.collider, input);
            prompted = true;
        }


        // This pass uses the base distance, not the lengthened one, so the look-down reach applies
        // only to the ray.
        Collider[] colls = Physics.OverlapSphere(gaze.position, distance, interactLayers);

        List<Collider> applicable = new List<Collider>();

        foreach (Collider c in colls)
        {
            float cAngle = Vector3.Angle(gaze.forward, c.transform.position - gaze.position);

            // Static objects are skipped, and the angle is measured to the collider's transform
            // position, not to its surface.
            if (!c.gameObject.isStatic && cAngle < fov / 2)
            {
                applicable.Add(c);
            }
        }

        // Candidates are sorted by angle from the gaze, so the one closest to the center of view
        // is tried first.
        applicable.Sort(delegate (Collider collA, Collider collB)
        { return Vector3.Angle(gaze.forward, collA.transform.position - gaze.position).CompareTo(Vector3.Angle(gaze.forward, collB.transform.position - gaze.position)); });

        if (applicable.Count > 0)
        {
            for (int i = 0; i < applicable.Count; i++)
            {
                // Line of sight is checked to the point of the bounds nearest the gaze, not to the
                // object's center.
                Vector3 closest = applicable[i].ClosestPointOnBounds(gaze.position);
                // A candidate is taken only if the linecast hits nothing on blockLayers and it is
                // tagged Interactable.
                if (!Physics.Linecast(gaze.position, closest, out hit, blockLayers) && applicable[i].CompareTag("Interactable"))
                {
                    UpdateTarget(applicable[i], input);
                    prompted = true;
                    break;
                }

            }
        }

        // When neither pass found a target, the highlight is cleared and the prompt is hidden.
        if (!prompted)
        {
            Deselect();
        }

        if (currentTarget != null)
        {
            InteractTarget(input);
        }
        
    }

    private void FPSHandsUpdate()
    {
        int type = fpsHands.GetInteger("ItemType");

        // Only the model whose index equals ItemType is shown; -1 or any out-of-range value hides
        // them all.
        for (int i = 0; i < itemModels.Length; i++)
        {
            itemModels[i].SetActive(i == type);
        }
    }

    private void UpdateTarget(Collider hit, CharacterInput input)
    {
        ICInteractable interactObject = hit.gameObject.GetComponent<ICInteractable>();

        // An object without the component, or one reporting itself not interactable, drops the
        // current target.
        if (interactObject == null || !interactObject.GetInteractable())
        {
            Deselect();
            return;
        }

        if (interactObject != null && (interactObject != currentTarget || repaintPrompts))
        {
            if (currentTarget != null)
            {
                currentTarget.OnHighlightEnd();
            }
            currentTarget = interactObject;
            currentTarget.OnHighlight();
            repaintPrompts = false;

            DeactivatePrompts();
            ActivatePrompt(currentTarget.GetPrompt(), input);

        }
        else if (interactObject == null)
        {
            Deselect();
        }
    }

    private void ActivatePrompt(ButtonPrompt bp, CharacterInput input)
    {
        // The previous glyph is kept when no sprite is found for Interact.
        field.glyph.sprite = input.LookupSprite("Interact") ?? field.glyph.sprite;
        field.prompt.text = bp.prompt;
        field.parent.SetActive(true);
    }

    private void DeactivatePrompts()
    {
        field.parent.SetActive(false);
    }

    private void Deselect()
    {
        DeactivatePrompts();
        if (currentTarget != null)
        {
            currentTarget.OnHighlightEnd();
        }
        currentTarget = null;
    }

    private void InteractTarget(CharacterInput input)
    {
        if (input.GetButtonDown("Interact"))
        {
            SimpleInteractable s = currentTarget as SimpleInteractable;
            // A matching key item is applied before the target's own OnInteract, and only when the
            // held item is the target's keyItem.
            if (s != null && item != null && s.keyItem == item) item.OnInteractKeyItem(this, s);

            currentTarget.OnInteract(this);
        }
    }

    [Serializable]
    public struct InteractField
    {
        public TextMeshProUGUI prompt;
        public Image glyph;

        public GameObject parent { get { return glyph.transform.parent.gameObject; }}
    }
}
