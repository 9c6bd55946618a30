/*
 * Declares a parameterless, void-returning callback type for passing actions around.
 */
using UnityEngine;

namespace Creatures
{
    public delegate void VoidCallback();
}
