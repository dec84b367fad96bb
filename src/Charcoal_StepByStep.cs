/*
 * Drives a timed, stepwise charcoal-drawing image effect on the attached camera. A coroutine
 * started in Awake first cycles a sphere's mask colors. It then advances the public step field
 * from 1 to 9, sweeping xCutoff from 0 to 1 at xIncreaseRate per second on some steps. Once the
 * sphere demo ends, Update sways the camera. Every frame, OnRenderImage reads step and xCutoff,
 * renders a second camera into a screen-sized texture and chooses which hidden-shader material
 * processes the frame, while paper offsets and the sphere's rotation are re-randomized every
 * jitterRate seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Charcoal_StepByStep : MonoBehaviour
{
	Camera myCam;
	public Camera charcoalCamera;
	RenderTexture charcoalTex;
	public int stepCount = 1;
	[Range(0,5)]
	public float paperStrength;
	public float xCutoff = 0.5f;

	public float xIncreaseRate = 0.2f;

	Material stepOne = null;
	Material stepTwo = null;
	Material stepThree = null;
	Material stepFour = null;

	Material final;

	RenderTexture tempRT;

	public int step;

	public Texture normalMap;

	public Transform charcoalSphere;
	/// <summary>
	/// Time.time of the last paper-offset re-randomization; OnRenderImage compares it with
	/// jitterRate.
	/// </summary>
	float lastJitter;
	public float jitterRate;

	/// <summary>
	/// Set once the mask demo ends; from then on Update sways the camera's yaw.
	/// </summary>
	private bool startLookaround;

	void Awake()
    {
		stepOne = null;
		stepTwo = null;
		stepThree = null;
		step = 1;
		// Awake resets step and xCutoff, so inspector values for them are overwritten before the
		// animation begins.
		xCutoff = 0;
		StartCoroutine(RunAnimation());
    }

	IEnumerator RunAnimation()
    {
		// Now lets do Colors!
		step = 0;
		// With step at 0, OnRenderImage takes its fallback path and the charcoal camera renders
		// straight to the screen. Meanwhile the sphere shows each mask color alone for one second,
		// then all three as red, green and blue.
		MeshRenderer render = charcoalSphere.GetComponent<MeshRenderer>();
		// Reading render.material gives this renderer its own material instance, so the mask
		// changes affect only this sphere.
		Material cMat = render.material;
		Vector3 pos = charcoalSphere.position;
		// Places the sphere two units from the charcoal camera along this camera's forward; pos is
		// used to put it back after the demo.
		charcoalSphere.position = charcoalCamera.transform.position + transform.forward * 2;
		cMat.SetColor("_MaskDark", Color.white);
		cMat.SetColor("_MaskMid", Color.clear);
		cMat.SetColor("_MaskLight", Color.clear);
		yield return new WaitForSeconds(1);
		cMat.SetColor("_MaskDark", Color.clear);
		cMat.SetColor("_MaskMid", Color.white);
		cMat.SetColor("_MaskLight", Color.clear);
		yield return new WaitForSeconds(1);
		cMat.SetColor("_MaskDark", Color.clear);
		cMat.SetColor("_MaskMid", Color.clear);
		cMat.SetColor("_MaskLight", Color.white);
		yield return new WaitForSeconds(1);
		cMat.SetColor("_MaskDark", Color.red);
		cMat.SetColor("_MaskMid", Color.green);
		cMat.SetColor("_MaskLight", Color.blue);
		yield return new WaitForSeconds(1);
		charcoalSphere.position = pos;
		startLookaround = true;
		// Resume normal animation at step 1.
		yield return new WaitForSeconds(1);
		// Steps 1 to 4 each sweep xCutoff from 0 to 1 and then hold for one second. At
		// xIncreaseRate 0.2 a sweep lasts about 5 seconds, so the loop takes about 24 seconds.
		for (int i = 1; i <= 4; i++)
		{
			step = i;
			xCutoff = 0;
			while (xCutoff < 1)
			{
				// Yielding before the increment means the first frame of each step renders with
				// xCutoff at 0.
				yield return null;
				xCutoff += Time.deltaTime * xIncreaseRate;
				// The clamp makes the last frame reach exactly 1 before the loop exits.
				if (xCutoff > 1)
					xCutoff = 1;
			}

			yield return new WaitForSeconds(1);
		}
		// execute step 5
		step = 5;
		// Step 5 holds for one second with xCutoff still at 1 from the last sweep. Step 6 sweeps
		// again, step 7 holds, step 8 resets xCutoff and lasts two seconds, and step 9 then stays
		// set.
		yield return new WaitForSeconds(1);
		step = 6;
		xCutoff = 0;
		while (xCutoff < 1)
		{
			yield return null;
			xCutoff += Time.deltaTime * xIncreaseRate;
			if (xCutoff > 1)
				xCutoff = 1;
		}
		yield return new WaitForSeconds(1);
		step = 7;
		yield return new WaitForSeconds(1);
		step = 8;
		xCutoff = 0;
		yield return new WaitForSeconds(2);
		step = 9;
	}

	void Update()
    {
		if (startLookaround)
		{
			Vector3 angles = transform.localEulerAngles;
			// Yaw swings between -30 and +30 degrees with a period of 6π, about 18.8 seconds;
			// pitch and roll keep their current values.
			angles.y = Mathf.Sin(Time.time / 3.0f) * 30;
			transform.localEulerAngles = angles;
		}
    }

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{

		// Lazy init (not ideal, but ok for this script

		if (charcoalTex == null || charcoalTex.width != source.width || charcoalTex.height != source.height)
        {
			// Both textures are recreated whenever the screen size changes, so the blits never mix
			// resolutions. The old ones are destroyed first to release their memory.
			if (charcoalTex != null)
			{
				Destroy(charcoalTex);
				Destroy(tempRT);
			}
			// This constructor copies the source texture's size and format settings.
			charcoalTex = new RenderTexture(source);
			tempRT = new RenderTexture(source); // for temp results    

		}

		// Set whatever projection matrix settings to make render work.
		SetProjectionMatrix();
			

		// Load all shaders.
		if (stepOne == null || stepTwo == null || stepThree == null || stepFour == null || final == null)
        {
			// All five materials are rebuilt if any one of them is null, so every one exists
			// before the blits below.
			stepOne = new Material(Shader.Find("Hidden/CharcoalStepOne"));
			stepTwo = new Material(Shader.Find("Hidden/CharcoalStepTwo"));
			stepThree = new Material(Shader.Find("Hidden/CharcoalStepThree"));
			stepFour = new Material(Shader.Find("Hidden/CharcoalStepFour"));
			final = new Material(Shader.Find("Hidden/CharcoalImageEffect"));
		}
		

		// Both paper offsets are randomized within 0 to 1. From step 7 on, the sphere also gets a
		// whole-degree pitch from -66 to 65 and yaw from -90 to 89, because the integer
		// Random.Range excludes its maximum.
		if (Time.time > lastJitter + jitterRate && charcoalSphere != null)
        {
			lastJitter = Time.time;
			stepThree.SetTextureOffset("_PaperTex", new Vector2(Random.Range(0, 1.0f), Random.Range(0, 1.0f)));
			final.SetTextureOffset("_PaperTex", new Vector2(Random.Range(0, 1.0f), Random.Range(0, 1.0f)));
			if (step > 6)
				charcoalSphere.eulerAngles = new Vector3(Random.Range(-66, 66), Random.Range(-90, 90), 0);
		}

		// Only rotation is copied, so both cameras look the same way while keeping their own
		// positions.
		charcoalCamera.transform.rotation = transform.rotation;

		// Second render to our charcoal render texture.
		charcoalCamera.targetTexture = charcoalTex; // Have second camera render into our render texture
		// The manual render fills charcoalTex before any blit, so the step materials read this
		// frame's image.
		charcoalCamera.Render();
		if (step >= 1)
        {
			// xCutoff animates the first pass only during step 1; in every later step it is pinned
			// at 1, so that pass is fully applied.
			stepOne.SetFloat("_XCutoff", step == 1 ? xCutoff : 1);
			// tempRT holds the stepOne result that steps 2 through 7 build on; steps 8 and 9 read
			// source directly instead.
			Graphics.Blit(source, tempRT,stepOne);

			if (step < 2) // Stop here, slam into the screen and update nothing else.
			{
				Graphics.Blit(tempRT, destination);
				return;
			}
			// Steps 2 to 4 share stepTwo, and the shader receives the step number.
			if (step < 5)
			{
				stepTwo.SetTexture("_CharcoalTex", charcoalTex);
				stepTwo.SetFloat("_XCutoff", xCutoff);
				stepTwo.SetInt("_Step", step);
				Graphics.Blit(tempRT, destination, stepTwo);
				return;
			}
			// Steps 5 to 7 use stepThree, which also gets the normal map as paper and the paper
			// strength.
			if (step < 8)
			{
				stepThree.SetTexture("_PaperTex", normalMap);
				stepThree.SetFloat("_PaperStrength", paperStrength);
				stepThree.SetTexture("_CharcoalTex", charcoalTex);
				stepThree.SetFloat("_XCutoff", xCutoff);
				stepThree.SetInt("_Step", step);
				Graphics.Blit(tempRT, destination, stepThree);
				return;
			}
			// Step 8 applies stepFour to the raw source frame without the first pass.
			if (step < 9)
            {
				Graphics.Blit(source, destination, stepFour);
				return;
            }
			// Every step from 9 upward lands here, so the sequence ends on this composite.
			if (step >= 9)
			{
				final.SetTexture("_PaperTex", normalMap);
				final.SetFloat("_Strength", paperStrength);
				final.SetTexture("_CharcoalTex", charcoalTex);
				Graphics.Blit(source, destination, final);
				return;
			}
		}
		else
        {
			// Below step 1 the charcoal camera, already rendered into charcoalTex, renders again
			// with no target, and this method writes nothing to destination.
			charcoalCamera.targetTexture = null;
			charcoalCamera.Render();
        }
	}

	void SetProjectionMatrix()
	{
		if (myCam == null)
			myCam = GetComponent<Camera>();

		// GL.GetGPUProjectionMatrix adapts the projection to the graphics API. Multiplied by the
		// view matrix it gives the view-projection, which is published globally with its inverse
		// before any material is used.
		Matrix4x4 P = GL.GetGPUProjectionMatrix(myCam.projectionMatrix, false) *
					  myCam.worldToCameraMatrix;
		Shader.SetGlobalMatrix("_ViewProjection", P);
		Shader.SetGlobalMatrix("_InverseViewProjection", P.inverse);
	}
}
