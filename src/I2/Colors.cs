/*
 * Twenty-one lowercase color names numbered from zero; aqua is the default.
 */
using UnityEngine;

namespace I2
{
	public enum Colors { aqua, black, blue, brown, cyan, darkblue, fuchsia, green, grey, lightblue, lime, magenta, maroon, navy, olive, purple, red,  silver,  teal,  white,  yellow} 
}
