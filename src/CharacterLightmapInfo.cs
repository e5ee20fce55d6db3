using UnityEngine;

/**************************************************************************
        CharacterLightmapInfo is a PerSceneSingleton,
        which encapsulate the lightmap-related shader properties
        for the Character shader. As a PerSceneSingleton, 
        it is a class that you can access from anywhere in code
        without passing it around as an input parameter, but
        is automatically reset for each scene load.
 **************************************************************************/
public class CharacterLightmapInfo : PerSceneSingleton<CharacterLightmapInfo>
{
        public Texture lightmapTexture;
        public float environmentWidth = 1.0f;
        public float environmentDepth = 1.0f;
        public float lightmapIntensity = 0.5f;
        public float lightmapColorOffset = 0.5f;

        /// <summary>
        /// This is true only after Start has checked the inputs. Readers that run before Start, or
        /// after a failed check, see false.
        /// </summary>
        public bool lightmapDefined { get; private set; }

        void Awake()
        {
                // Reset in Awake so the flag stays false until Start has checked the texture and
                // the sizes.
                lightmapDefined = false;
        }

        void Start()
        {
                if (lightmapTexture == null)
                {
                        Log.Warning("Character lightmap texture is null.");
                        return;
                }
                // Zero or negative sizes are rejected, and the lightmap then stays undefined, so
                // controllers disable it.
                if (environmentWidth <= 0.0f || environmentDepth <= 0.0f)
                {
                        Log.Warning(
                                "Character lightmap environment size is illegal: (" +
                                environmentWidth + " x " + environmentDepth + ")");
                        return;
                }
                // I do not place any restrictions on the lightmap intensity or
                // offset parameters.
                lightmapDefined = true;
        }
}
