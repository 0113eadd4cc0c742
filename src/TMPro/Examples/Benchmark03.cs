/*
 * Spawns NumberOfNPC yellow "@" glyphs at the world origin in Start so a scene can compare
 * TextMesh Pro objects with legacy TextMesh objects. SpawnType chooses which kind is built for
 * every object.
 */
using UnityEngine;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        /// <summary>
        /// Only 0 selects TextMesh Pro; every other value in the slider range builds legacy text.
        /// </summary>
        [Range(0,4)]
        public int SpawnType;
        public int NumberOfNPC = 12;
        public Font TheFont;

        void Awake()
        {
        }

        // Use this for initialization
        void Start()
        {
            // Zero or negative counts spawn nothing, and all objects share one position, so they
            // overlap exactly.
            for (int i = 0; i < NumberOfNPC; i++)
            {
                if (SpawnType == 0)
                {
                    // TextMeshPro - Regular Mono

                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    
                    TextMeshPro textMeshPro = go.AddComponent<TextMeshPro>();
                    textMeshPro.alignment = TextAlignmentOptions.Center;
                    textMeshPro.fontSize = 96;
                    textMeshPro.text = "@";
                    textMeshPro.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    // Legacy Text

                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    
                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    // The renderer takes the font's own material, which holds its glyph texture;
                    // TheFont has to be assigned before Start runs.
                    textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;

                    textMesh.font = TheFont;
                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    textMesh.color = new Color32(255, 255, 0, 255);

                    textMesh.text = "@";
                }
            }
        }
    }
}
