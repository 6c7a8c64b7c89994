// Simple segmented animation script.
//
// All frames must be inside the same texture, all with consistent frames per second.
// If setSizeUsingUV is true, the texture scale of the material is set to the size of one frame.
//
// Uses its own timestep instead of coroutines so it is independent from framerate
// and can be paused together with the game time.
using System;
using UnityEngine;


[Serializable]
public class SimpleSpriteAnimator : MonoBehaviour
{
	public int uvAnimationTileX = 24; //how many cells in the x
	public int uvAnimationTileY = 1; //how many cells in the y
	public bool setSizeUsingUV; //do you want to scale the texture to one frame? good for static billboards
	public bool setSpriteRegion; //if we should specify a sprite region on the texture to work within
	public Rect pixelSpriteRegion;
	public float framesPerSecond = 10.0f; //this is the framerate, based on the sprites per second
	public int timesToPlay; //how many times to play the animation, with 0 default as looping

	public float indexFloat; //this is a float of the animation as it loops between frames
	public int index; //the actual int frame we are playing
	public int totalFrames = 15; //total amount of frames possible on the uv
	public int times; // how many times its played
	public int lastIndex;
	public bool isActive; //Is this animation playing or paused?
	public bool isBillboard; //should the transform be turned towards the main camera
	public bool sharedMaterial = true;
	public bool playReverse;
	public bool clampForever; //stop on the last frame instead of hiding the renderer
	public bool unscaledDeltaTime;
	private Rect spriteRegion;
	private Vector2 size;
	private Material thisMaterial;
	private Transform thisTransform;
	private Renderer thisRenderer;
	public Transform lookAtTarget;
	private float lastDeltaTime;
	public bool dontPause; //keep the last frame time while the game time is paused

	public virtual void Awake()
	{
		thisRenderer = GetComponent<Renderer>();
	}

	public virtual void Start()
	{
		// Assigning sharedMaterial animates every renderer that uses this material. Reading
		// .material gives this renderer its own copy.
		if (sharedMaterial == true) {
			thisMaterial = thisRenderer.sharedMaterial;
		} else {
			thisMaterial = thisRenderer.material;
		}

		// Converts the pixel rectangle to UV fractions of the texture. The y value is flipped as 1
		// - y/height, so pixelSpriteRegion.y is measured down from the top edge.
		if (setSpriteRegion) { spriteRegion = new Rect(pixelSpriteRegion.x / thisMaterial.mainTexture.width, 1 - pixelSpriteRegion.y / thisMaterial.mainTexture.height, pixelSpriteRegion.width / thisMaterial.mainTexture.width, pixelSpriteRegion.height / thisMaterial.mainTexture.height); }
		thisTransform = transform;
		// Size of one frame in UV units. For example, 24 by 1 cells gives (1/24, 1). With a sprite
		// region, the region's width and height are split into cells instead.
		if (!setSpriteRegion) { size = new Vector2(1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY); } else { size = new Vector2(spriteRegion.width / uvAnimationTileX, spriteRegion.height / uvAnimationTileY); }

		if (setSizeUsingUV == true) {	//scale the texture to a single frame
			thisMaterial.SetTextureScale("_MainTex", size);
		}
		if (isBillboard)
			if (Camera.main != null) lookAtTarget = Camera.main.transform;
	}

	public virtual void Update()
	{
		if (!isActive) { return; }

		if (dontPause)
		{
			// While time is paused, deltaTime is 0, so the last smoothDeltaTime is kept and the
			// animation keeps running.
			if (Time.deltaTime != 0) lastDeltaTime = Time.smoothDeltaTime;	//only calculate the time this frame if actually we aren't paused
		} else {
			lastDeltaTime = (!unscaledDeltaTime) ? Time.deltaTime : Time.unscaledDeltaTime;
		}
		//if we're in view, use our timestep
		if (thisRenderer.isVisible)
		{
			lastIndex = index;

			if (!playReverse) {
				indexFloat += lastDeltaTime * framesPerSecond;
				index = (int)indexFloat;
				// Reaching totalFrames counts one play and restarts at frame 0. At 10 fps with 15
				// frames, one play lasts 1.5 seconds.
				if (index >= totalFrames) { times++; index = 0; indexFloat = 0; }	//this animation has played over its limit
			} else {
				indexFloat -= lastDeltaTime * framesPerSecond;
				index = (int)indexFloat;
				if (indexFloat < 0) { times++; index = totalFrames - 1; indexFloat = totalFrames; }	//this animation has played over its limit
			}

			// timesToPlay 0 loops forever. With clampForever, the animation holds on its last
			// frame (0 when reversed) and the renderer stays visible.
			if (times >= timesToPlay && timesToPlay > 0) if (!clampForever) this.Deactivate(); else { isActive = false; times = 0; if (!playReverse) { index = totalFrames - 1; indexFloat = totalFrames - 1; } else { index = 0; indexFloat = 0; } }	//we're past looping number of times and not clamped, so we deactivate

			//calc offset of the index
			int u = index % uvAnimationTileX;
			// Frames are read row by row. With 24 columns, index 25 gives u=1, v=1.
			int v = index / uvAnimationTileX;	//next row up
			//flipped v direction

			Vector2 resultOffset = new Vector2();
			// Rows count down from the top of the texture. With 4 rows, row 0 has y offset 0.75.
			if (setSpriteRegion)
				resultOffset = new Vector2(spriteRegion.x + u * size.x, 1.0f - (1.0f - spriteRegion.y) - size.y - v * size.y);
			else
				resultOffset = new Vector2(u * size.x, 1.0f - size.y - v * size.y);

			thisMaterial.SetTextureOffset("_MainTex", resultOffset);
		}
	}

	public virtual void FixedUpdate()
	{
		if (!isActive) { return; }

		// The object only turns to face the target while it is on screen.
		if (lookAtTarget != null && thisRenderer.isVisible) thisTransform.LookAt(lookAtTarget);
	}

	public virtual void Activate()
	{
		index = 0;
		indexFloat = playReverse ? totalFrames : 0;
		times = 0;
		isActive = true;
		thisRenderer.enabled = true;
	}

	public virtual void Deactivate()
	{
		index = 0;
		indexFloat = 0;
		times = 0;
		isActive = false;
		thisRenderer.enabled = false;
	}

	public virtual void Stop()
	{
		Deactivate();
	}

	public virtual void SetMaterial(Material newMaterial)
	{
		thisMaterial = newMaterial;
	}
}
