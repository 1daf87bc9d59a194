using UnityEngine;

namespace Samurai.ThreeD
{
    /// <summary>
    /// The root of the 3D (Action3D) layer. Holds the field ambient colour and gives it to the
    /// renderers below it (the colour property of their materials).
    /// </summary>
    public class cMb3DRoot : aMb
    {
        private const string FieldAmbientProperty = "_FieldAmbient";

        public Color FieldAmbient = Color.white;

        public void UpdateFieldAmbient()
        {
            foreach ( Renderer r in gameObject.GetComponentsInChildren<Renderer>( true ) )
            {
                foreach ( Material m in r.sharedMaterials )
                {
                    if ( m != null && m.HasProperty( FieldAmbientProperty ) )
                    {
                        m.SetColor( FieldAmbientProperty, FieldAmbient );
                    }
                }
            }
        }
    }
}
