/*
 * Reads and writes the main texture of a GameObject's renderer material, treating a missing
 * object, renderer or material as a no-op on set and a null result on get.
 */
using UnityEngine;

namespace DorveRo.MyVegas.Mobile.Meta.Extensions
{
    public static class GameObjectExtensions
    {
        public static void SetMaterialTexture(this GameObject go, Texture texture)
        {
            if(go != null && go.GetComponent<Renderer>() != null && go.GetComponent<Renderer>().material != null)
            {
                go.GetComponent<Renderer>().material.mainTexture = texture;
            }
        }

        public static Texture GetMainTexture(this GameObject go)
        {
            if (go != null && go.GetComponent<Renderer>() != null && go.GetComponent<Renderer>().material != null)
            {
                return go.GetComponent<Renderer>().material.mainTexture;
            }

            return null;
        }
    }
}
