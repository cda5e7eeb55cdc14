// Stand-in for Unity's UnityEngine.Renderer and MeshRenderer (engine code, not available here): state only, nothing is drawn.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Renderer : Component
    {
        // Which renderer may write into a material list (a copied renderer must not write into the original's list).
        private static readonly ConditionalWeakTable<Material[], Renderer> listOwners = new ConditionalWeakTable<Material[], Renderer>();

        private bool enabledValue = true;
        private Material[] sharedMaterialList;

        public Renderer()
        {
        }

        public bool enabled
        {
            get { return enabledValue; }
            set { enabledValue = value; }
        }

        public string sortingLayerName { get; set; } = "Default";

        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get
            {
                Material[] list = SharedList();
                return list.Length > 0 ? list[0] : null;
            }
            set
            {
                Material[] list = WritableList();
                if (list.Length == 0)
                {
                    sharedMaterialList = new Material[] { value };
                }
                else
                {
                    list[0] = value;
                }
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])SharedList().Clone(); }
            set { sharedMaterialList = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // As Unity: the first get makes a copy of the shared material that belongs to this renderer only.
        public Material material
        {
            get
            {
                Material[] list = WritableList();
                if (list.Length == 0)
                {
                    return null;
                }
                list[0] = OwnCopy(list[0]);
                return list[0];
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                Material[] list = WritableList();
                for (int i = 0; i < list.Length; i++)
                {
                    list[i] = OwnCopy(list[i]);
                }
                return (Material[])list.Clone();
            }
            set { sharedMaterials = value; }
        }

        // World box: a unit box at the transform's position, scaled by its lossy scale.
        public virtual Bounds bounds
        {
            // Rotation is ignored here, unlike Unity, whose world bounds widen to enclose a
            // rotated renderer.
            get { return new Bounds(transform.position, Abs(transform.lossyScale)); }
        }

        internal static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        }

        private Material[] SharedList()
        {
            if (sharedMaterialList == null)
            {
                Material blank = new Material(Shader.Find("Standard"));
                blank.name = "Default-Material";
                sharedMaterialList = new Material[] { blank };
            }
            return sharedMaterialList;
        }

        private Material[] WritableList()
        {
            Material[] list = SharedList();
            Renderer owner;
            if (listOwners.TryGetValue(list, out owner) && ReferenceEquals(owner, this))
            {
                return list;
            }
            Material[] own = (Material[])list.Clone();
            listOwners.Add(own, this);
            sharedMaterialList = own;
            return own;
        }

        private Material OwnCopy(Material shared)
        {
            if (ReferenceEquals(shared, null) || ReferenceEquals(shared.owner, this))
            {
                return shared;
            }
            Material copy = new Material(shared);
            copy.name = shared.name.EndsWith(" (Instance)") ? shared.name : shared.name + " (Instance)";
            copy.owner = this;
            return copy;
        }
    }

    public class MeshRenderer : Renderer
    {
        public MeshRenderer()
        {
        }
    }
}
