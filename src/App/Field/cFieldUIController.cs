using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Field
{
	public class cFieldUIController
	{
	}
}
