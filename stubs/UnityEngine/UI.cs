// Stand-in for the Unity engine's UI namespace. Three scripts import UnityEngine.UI (MenuActions,
// ShopActions, LogoScreen.prefab) and use none of its types, so it holds only the base of its
// widgets, to give the namespace a member.
namespace UnityEngine.UI
{
	public abstract class Graphic : Behaviour
	{
	}
}
