// Stand-in for the game engine's animation, audio, legacy particles, lights, cameras, renderers,
// assets and terrain data: plain state that the scripts set and read, advanced by the frame loop.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum WrapMode { Default, Once, Loop, ClampForever }
	public enum PlayMode { StopSameLayer, StopAll }
	public enum AnimationBlendMode { Blend, Additive }

	public class AnimationState {
		public string name;
		public float time, speed = 1, length = 1, weight;
		public int layer;
		public bool enabled;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;
		public void AddMixingTransform(Transform mix) { }
	}

	/// <summary>
	/// A state per clip name, made on first use; playing states advance by their speed.
	/// </summary>
	public class Animation : Behaviour {
		public WrapMode wrapMode;
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name] {
			get {
				if (!states.TryGetValue(name, out AnimationState s))
					states[name] = s = new AnimationState { name = name };
				return s;
			}
		}

		/// <summary>Plays the clip from its start unless it already plays, and stops the others.</summary>
		public void Play(string name, PlayMode mode = PlayMode.StopSameLayer) {
			AnimationState s = this[name];
			foreach (AnimationState o in states.Values)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer))
					o.enabled = false;
			if (!s.enabled)
				s.time = 0;
			s.enabled = true;
		}

		public void CrossFade(string name, float fadeLength = 0.3f) => Play(name);

		public void Stop() {
			foreach (AnimationState s in states.Values)
				s.enabled = false;
		}

		public void Stop(string name) {
			this[name].enabled = false;
			this[name].time = 0;
		}

		internal void Step(float dt) {
			foreach (AnimationState s in states.Values.Where(s => s.enabled)) {
				s.time += dt * s.speed;
				WrapMode mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
				if (s.time < s.length)
					continue;
				if (mode == WrapMode.Loop)
					s.time %= s.length;
				else if (mode == WrapMode.ClampForever)
					s.time = s.length;
				else {
					s.enabled = false;
					s.time = 0;
				}
			}
		}

		internal override void Copied() {
			states = states.ToDictionary(p => p.Key, p => new AnimationState {
				name = p.Value.name, speed = p.Value.speed, length = p.Value.length, layer = p.Value.layer,
				weight = p.Value.weight, wrapMode = p.Value.wrapMode, blendMode = p.Value.blendMode
			});
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public struct Particle {
		public Vector3 position, velocity;
		public float energy, size;
	}

	/// <summary>
	/// Particles start at the object and move along its forward direction, losing energy each
	/// frame; with emit set, one is emitted each frame.
	/// </summary>
	public class ParticleEmitter : Component {
		public bool emit;
		public Vector3 localVelocity = Vector3.forward;
		public float energy = 1, size = 0.1f;
		List<Particle> list = new List<Particle>();

		public Particle[] particles {
			get { return list.ToArray(); }
			set { list = value.ToList(); }
		}

		public void Emit() {
			list.Add(new Particle { position = transform.position, velocity = transform.TransformDirection(localVelocity), energy = energy, size = size });
		}

		internal void Step(float dt) {
			if (emit)
				Emit();
			list = list.Select(p => { p.position += p.velocity * dt; p.energy -= dt; return p; }).Where(p => p.energy > 0).ToList();
		}

		internal override void Copied() { list = new List<Particle>(); }
	}

	public class ParticleAnimator : Component { }

	public class Light : Behaviour { }
	public class Skybox : Behaviour { }

	public enum CameraClearFlags { Skybox, Depth }

	public class Camera : Behaviour {
		public int cullingMask = -1;
		public CameraClearFlags clearFlags;
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material;
	}

	public class Material : Object { }
	public class Font : Object { }
	public class AudioClip : Object { }
	public class Texture : Object { }

	public class Texture2D : Texture {
		readonly Color[] pixels;
		readonly int width;
		public Texture2D(int width, int height) { this.width = width; pixels = new Color[width * height]; }
		public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
		public void Apply() { }
	}

	public class GUITexture : Behaviour {
		public Rect pixelInset;
		public Texture texture;
		public Color color;
	}

	public class Terrain : Component {
		public TerrainData terrainData;
	}

	public class SplatPrototype { }
	public class TreePrototype { }
	public class DetailPrototype { }

	/// <summary>
	/// Heights and splat maps as plain arrays of the set resolutions, a splat layer per prototype.
	/// </summary>
	public class TerrainData : Object {
		public int heightmapResolution, alphamapResolution, baseMapResolution;
		public Vector3 size;
		public SplatPrototype[] splatPrototypes = new SplatPrototype[0];
		public TreePrototype[] treePrototypes = new TreePrototype[0];
		public DetailPrototype[] detailPrototypes = new DetailPrototype[0];
		public int detailResolution { get; private set; }
		public int alphamapWidth => alphamapResolution;
		public int alphamapHeight => alphamapResolution;
		float[,,] alphamaps;
		float[,] heights;

		public void SetDetailResolution(int resolution, int resolutionPerPatch) { detailResolution = resolution; }

		public float[,,] GetAlphamaps(int x, int y, int width, int height) {
			alphamaps ??= new float[alphamapResolution, alphamapResolution, splatPrototypes.Length];
			float[,,] a = new float[width, height, alphamaps.GetLength(2)];
			for (int i = 0; i < width; i++)
				for (int j = 0; j < height; j++)
					for (int k = 0; k < a.GetLength(2); k++)
						a[i, j, k] = alphamaps[x + i, y + j, k];
			return a;
		}

		public void SetAlphamaps(int x, int y, float[,,] map) {
			alphamaps ??= new float[alphamapResolution, alphamapResolution, map.GetLength(2)];
			for (int i = 0; i < map.GetLength(0); i++)
				for (int j = 0; j < map.GetLength(1); j++)
					for (int k = 0; k < map.GetLength(2); k++)
						alphamaps[x + i, y + j, k] = map[i, j, k];
		}

		public float[,] GetHeights(int x, int y, int width, int height) {
			heights ??= new float[heightmapResolution, heightmapResolution];
			float[,] h = new float[width, height];
			for (int i = 0; i < width; i++)
				for (int j = 0; j < height; j++)
					h[i, j] = heights[x + i, y + j];
			return h;
		}

		public void SetHeights(int x, int y, float[,] map) {
			heights ??= new float[heightmapResolution, heightmapResolution];
			for (int i = 0; i < map.GetLength(0); i++)
				for (int j = 0; j < map.GetLength(1); j++)
					heights[x + i, y + j] = map[i, j];
		}
	}
}
