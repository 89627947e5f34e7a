/*
 * The hair salon: it opens the salon menu and a preview model of the player that the menu dresses
 * (Model), turns the model while the rotate button is held (IsRotate), zooms the preview camera in
 * and out in steps, and closes everything (Close), after which the field is shown again. Instance
 * is the open salon.
 */
using System.Collections;
using UnityEngine;

public class HairSalonManager : MonoBehaviour
{
    /// <summary>Lets a development server offer every style.</summary>
    public static bool IsDebug;

    public static HairSalonManager Instance { get; private set; }

    const float ROTATE_SPEED = 90f;
    const float ZOOM_STEP = 0.5f;
    const int ZOOM_STEPS = 2;

    public FieldPlayerController Model { get; private set; }
    public bool IsRotate { get; set; }

    HairSalonMenu m_Menu;
    int m_Zoom;

    public static HairSalonManager Create()
    {
        return new GameObject("HairSalonManager").AddComponent<HairSalonManager>();
    }

    void Awake()
    {
        Instance = this;
        GameObject model = new GameObject("HairSalonModel");
        model.transform.SetParent(transform, false);
        // a character as the field makes one: its FieldPlayer and its CharacterController (a switched-off collider)
        FieldPlayer player = model.AddComponent<FieldPlayer>();
        model.AddComponent<CharacterController>().enabled = false;
        Model = model.AddComponent<FieldPlayerController>();
        Model.fieldPlayer = player;
        UIManager.MainUIVisible = false;
        m_Menu = HairSalonMenu.Create();
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    void Update()
    {
        if (IsRotate && Model != null)
        {
            Model.transform.Rotate(0f, ROTATE_SPEED * Time.deltaTime, 0f);
        }
    }

    bool Zoom(int step)
    {
        int next = Mathf.Clamp(m_Zoom + step, 0, ZOOM_STEPS);
        if (next == m_Zoom || Camera.main == null)
        {
            return false;
        }
        Camera.main.transform.position += Camera.main.transform.forward * ZOOM_STEP * (next - m_Zoom);
        m_Zoom = next;
        return true;
    }

    /// <summary>One step nearer; false at the nearest.</summary>
    public bool StartZoomIn()
    {
        return Zoom(1);
    }

    /// <summary>One step further; false at the furthest.</summary>
    public bool StartZoomOut()
    {
        return Zoom(-1);
    }

    /// <summary>Closes the salon; the closing runs on the salon's own object, as the menu that asks for it goes first.</summary>
    public IEnumerator Close()
    {
        yield return StartCoroutine(CloseTask());
    }

    IEnumerator CloseTask()
    {
        Zoom(-m_Zoom);
        if (m_Menu != null)
        {
            Destroy(m_Menu.gameObject);
        }
        yield return null;
        UIManager.MainUIVisible = true;
        Destroy(gameObject);
    }
}
