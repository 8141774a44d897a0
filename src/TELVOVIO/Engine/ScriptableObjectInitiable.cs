/*
 * Abstract ScriptableObject base that makes subclasses implement OnInit from IInitiable.
 */
namespace TELVOVIO.Engine
{
	public abstract class ScriptableObjectInitiable : BaseScriptableObject , IInitiable
	{
		public abstract void OnInit();
	}
}
