// Stand-in for Unity's rendering types (Renderer, Material, MeshFilter, SpriteRenderer, Light, ParticleSystem ...):
// data holders only, nothing is drawn.
using System;

namespace UnityEngine
{
    /// <summary>A material: a name and a colour.</summary>
    public class Material : Object
    {
        public Color color = Color.white;

        /// <summary>The renderer that made this material as its own instance, if any.</summary>
        [NonSerialized] internal Renderer owner;

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    /// <summary>
    /// Holds material slots. sharedMaterial(s) are the slots as they are; getting material(s) first turns every
    /// slot into this renderer's own copy (once), as Unity does, so tinting those changes only this renderer.
    /// </summary>
    public class Renderer : Behaviour
    {
        internal Material[] slots = new Material[0];

        public Material[] sharedMaterials
        {
            get { return (Material[])slots.Clone(); }
            set { slots = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material sharedMaterial
        {
            get { return slots.Length > 0 ? slots[0] : null; }
            set
            {
                if (slots.Length == 0) slots = new Material[1];
                slots[0] = value;
            }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < slots.Length; i++) slots[i] = Own(slots[i]);
                return (Material[])slots.Clone();
            }
            set { sharedMaterials = value; }
        }

        public Material material
        {
            get
            {
                if (slots.Length == 0) return null;
                return slots[0] = Own(slots[0]);
            }
            set { sharedMaterial = value; }
        }

        Material Own(Material m)
        {
            if (m == null || ReferenceEquals(m.owner, this)) return m;
            Material copy = new Material(m) { owner = this };
            copy.name = m.name + " (Instance)";
            return copy;
        }
    }

    /// <summary>Renders the mesh of the MeshFilter.</summary>
    public class MeshRenderer : Renderer
    {
    }

    /// <summary>A sprite shown in the world, with a tint.</summary>
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>A mesh asset: only its name matters here.</summary>
    public class Mesh : Object
    {
    }

    /// <summary>Holds the mesh the object shows.</summary>
    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    /// <summary>A sprite asset: only its name matters here.</summary>
    public class Sprite : Object
    {
    }

    /// <summary>A texture asset (the cursors): only its name matters here.</summary>
    public class Texture2D : Object
    {
    }

    /// <summary>A light.</summary>
    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }

    /// <summary>A particle effect; only its main module's duration is read.</summary>
    public class ParticleSystem : Component
    {
        internal float duration = 5f;

        public MainModule main => new MainModule(this);

        /// <summary>A view on the system's settings, as in Unity: setting through a copy changes the system.</summary>
        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration { get { return system.duration; } set { system.duration = value; } }
        }
    }
}
