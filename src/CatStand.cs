/*
 * Represents one board slot: CatSit and BoxSit are the anchors whose first child other code reads
 * as the slot's piece or box. On Start it sets draw order from the slot's height, ShowMask toggles
 * its highlight, and SetToyObjectActive shows or hides decorations as PlaceManager decides for the
 * slot id.
 */
using UnityEngine;

public class CatStand : MonoBehaviour
{
    [SerializeField]
    private Transform CatStandTransform;
    [SerializeField]
    private SpriteRenderer StandSprite;
    [SerializeField]
    private SpriteRenderer MaskSprite;
    [SerializeField]
    private SpriteRenderer StandFrontSprite;
    [SerializeField]
    private GameObject Mask;
    [SerializeField]
    private GameObject BallBlue;
    [SerializeField]
    private GameObject BallYellow;
    [SerializeField]
    private GameObject Bell;
    [SerializeField]
    private GameObject StairL;    
    [SerializeField]
    private GameObject StairR;
    [SerializeField]
    private GameObject WoolGreen;
    [SerializeField]
    private GameObject WoolPurple;

    public Transform CatSit;
    public Transform BoxSit;

    private void Start()
    {
        if (CatStandTransform == null)
        {
            CatStandTransform = transform;
        }
        if(StandSprite != null)
        {
            // Lower slots draw in front: local y -1.23 gives order -123 and y 0.5 gives 50.
            StandSprite.sortingOrder = Mathf.RoundToInt(CatStandTransform.localPosition.y * 100);
        }
        if(MaskSprite != null)
        {
            // The mask is one order above the stand so it draws over it.
            MaskSprite.sortingOrder = StandSprite.sortingOrder + 1;
        }        
        if (StandFrontSprite != null)
        {
            StandFrontSprite.sortingOrder = Mathf.RoundToInt(CatStandTransform.localPosition.y * 100);
        }
    }

    public void ShowMask(bool show)
    {
        Mask.SetActive(show);
    }    
    
    public void SetToyObjectActive(string id)
    {
        // Decorations left unassigned on a prefab are skipped; each assigned one follows
        // PlaceManager's answer for this id.
        if(BallBlue != null)
        {
            BallBlue.SetActive(Singleton<PlaceManager>.Instance.ActiveBallBlue(id));
        }

        if (BallYellow != null)
        {
            BallYellow.SetActive(Singleton<PlaceManager>.Instance.ActiveBallYellow(id));
        }

        if (Bell != null)
        {
            Bell.SetActive(Singleton<PlaceManager>.Instance.ActiveBell(id));
        }

        if (StairL != null)
        {
            StairL.SetActive(Singleton<PlaceManager>.Instance.ActiveStairL(id));
        }        
        
        if (StairR != null)
        {
            StairR.SetActive(Singleton<PlaceManager>.Instance.ActiveStairR(id));
        }

        if (WoolGreen != null)
        {
            WoolGreen.SetActive(Singleton<PlaceManager>.Instance.ActiveWoolGreen(id));
        }
         
        if (WoolPurple != null)
        {
            WoolPurple.SetActive(Singleton<PlaceManager>.Instance.ActiveWoolPurple(id));
        }
    }

    #region -- Draw Gizmoz --
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        if (CatSit != null)
        {
            // In the editor, outlines a 3 by 3 red square centered on the piece anchor.
            Gizmos.DrawLine(new Vector3(CatSit.transform.position.x - 1.5f, CatSit.transform.position.y + 1.5f), new Vector3(CatSit.transform.position.x + 1.5f, CatSit.transform.position.y + 1.5f));
            Gizmos.DrawLine(new Vector3(CatSit.transform.position.x + 1.5f, CatSit.transform.position.y + 1.5f), new Vector3(CatSit.transform.position.x + 1.5f, CatSit.transform.position.y - 1.5f));
            Gizmos.DrawLine(new Vector3(CatSit.transform.position.x + 1.5f, CatSit.transform.position.y - 1.5f), new Vector3(CatSit.transform.position.x - 1.5f, CatSit.transform.position.y - 1.5f));
            Gizmos.DrawLine(new Vector3(CatSit.transform.position.x - 1.5f, CatSit.transform.position.y - 1.5f), new Vector3(CatSit.transform.position.x - 1.5f, CatSit.transform.position.y + 1.5f));
        }
    }
    #endregion
}
