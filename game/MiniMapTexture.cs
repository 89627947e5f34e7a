/*
 * Component that holds one public texture reference and has no behaviour.
 */
using UnityEngine;

public class MiniMapTexture : MonoBehaviour
{

    public Texture m_Texture = null;
}
