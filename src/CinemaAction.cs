using System.Collections;
using UnityEngine;

using BridaFen;

public class CinemaAction : MonoBehaviour
{
        /// <summary>
        /// Resources.FindObjectsOfTypeAll also returns inactive objects, so hidden targets can be
        /// found. The first matching key wins, and no match logs an error and returns null.
        /// </summary>
        protected GameObject FindObjectByRefKey(string referenceKey)
        {
                var gobs = Resources.FindObjectsOfTypeAll<ReferenceKey>();
                foreach (ReferenceKey gob in gobs)
                {
                        if (gob.key == referenceKey)
                        {
                                return gob.gameObject;
                        }
                }

                Log.Error("{0} '{1}' found no object for reference key '{2}'", GetType().Name, name, referenceKey);
                return null;
        }

        // Since it's too cumbersome to derive from IEnumerable with MonoBehavior
        // (which can't have an explicit constructor), CinemaAction derivatives share this convention:
        // each action does its work in Run().
        public virtual IEnumerator Run()
        {
                // The base action does nothing and completes at once. Derived actions override
                // this to do their work.
                yield break;
        }
}
