// Stand-in for Unity UI (UnityEngine.EventSystems.UIBehaviour): the base of the UI components.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}

		public virtual bool IsActive()
		{
			return enabled && gameObject.activeInHierarchy;
		}
	}
}
