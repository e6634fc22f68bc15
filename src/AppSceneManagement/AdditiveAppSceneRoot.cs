using UnityEngine;

namespace AppSceneManagement
{
    public class AdditiveAppSceneRoot : MonoBehaviour
    {
    
    }
}
