using System.Collections;
using UnityEngine;

namespace Samurai.App.Field
{
	public class cFieldWaveMain
	{
	}
}
