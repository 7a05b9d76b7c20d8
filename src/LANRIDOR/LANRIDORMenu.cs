/*
 * Empty MonoBehaviour in the LANRIDOR namespace, with no fields and no methods.
 */
using UnityEngine;

namespace LANRIDOR
{
    public class LANRIDORMenu : MonoBehaviour
    {
    }
}
