/*
 * Copies an object array into a typed list, skipping null entries and returning an empty list when
 * the array itself is null.
 */
using System.Collections.Generic;

namespace TalteVan.Helper
{
    internal sealed class TypeCastHelper
    {
        internal static List<T> CastObjectCollectionTo<T>(object[] objectCollection)
        {
            var identifierCollection = new List<T>();

            if (objectCollection != null)
            {
                foreach (var obj in objectCollection)
                {
                    if (obj != null)
                    {
                        // An element that is not a T makes this cast throw InvalidCastException.
                        var item = (T) obj;
                        identifierCollection.Add(item);
                    }
                }
            }

            return identifierCollection;
        }
    }
}
