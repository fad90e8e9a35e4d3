/*
 * Declares an empty MonoBehaviour in the UnityEngine.Purchasing namespace.
 */
namespace UnityEngine.Purchasing
{
	public class NativeIAPListener : MonoBehaviour
	{

	}
}
