// Plain stand-in for Particle2D, a 2D particle renderer effect: it holds the sprite names it
// would draw.
using System.Collections.Generic;
using UnityEngine;

public class Particle2D : MonoBehaviour
{
    public List<string> sprites = new List<string>();
}
