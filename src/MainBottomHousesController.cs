/*
 * Scrolls a street of houses and streetlights to the left while the reels spin, and stops along
 * with a car animation when win symbols arrive. Houses are added at the right edge until the row
 * reaches drawBounds.xmax and are returned to a pool once past xmin. Streetlights spawn every two
 * to five seconds and are pooled the same way. Both lists are ordered left to right, so only their
 * first elements are checked for removal.
 */
using System.Collections.Generic;
using System.Linq;
using UnitySlot;
using UnityEngine;

public class MainBottomHousesController : MonoBehaviour
{
    [System.Serializable]
    public class DrawBounds
    {
        public float xmin, xmax;
    }

    int index;
    private bool stoped = true;
    /// <summary>
    /// Scroll speed in local units per second.
    /// </summary>
    float SPEED = 0.9f;
    [SerializeField] List<Sprite> housesSprites;
    [SerializeField] Material baseMaterial;
    Material fixedMaterial;
    [SerializeField] DrawBounds drawBounds;
    [SerializeField] float yGround;
    [SerializeField] SpriteRenderer housePrefab, streetlightPrefab;

    List<SpriteRenderer> houses = new List<SpriteRenderer>();
    List<SpriteRenderer> housesPool = new List<SpriteRenderer>();
    List<SpriteRenderer> streetlights = new List<SpriteRenderer>();
    List<SpriteRenderer> streetlightsPool = new List<SpriteRenderer>();

    float getMaxX(SpriteRenderer house)
    {
        return house.transform.localPosition.x + house.sprite.bounds.size.x / 2;
    }

    float getMinX(SpriteRenderer house)
    {
        return house.transform.localPosition.x + house.sprite.bounds.size.x / 2;
    }
    bool inited;
    void Awake()
    {
        // In Awake, a copy of baseMaterial with _xMin -1.35 and _xMax 0.8 is put on both prefabs
        // before any instance is made.
        fixedMaterial = new Material(baseMaterial);
        fixedMaterial.SetFloat("_xMin", -1.35f);
        fixedMaterial.SetFloat("_xMax", 0.8f);
        housePrefab.material = fixedMaterial;
        streetlightPrefab.material = fixedMaterial;
    }

    void Start()
    {
        car.speed = 0;
    }

    float streetLightTimer;
    /// <summary>
    /// With no houses the row starts at xmin, so the first frame fills the whole street from the
    /// left bound.
    /// </summary>
    float max => houses.Count == 0 ? drawBounds.xmin : getMaxX(houses.Last());
    float min => getMinX(houses[0]);

    [SerializeField] Animator car;
    void SpinStartMessage()
    {
        stoped = false;
        car.speed = 1;
    }
    public void WinSymbolsMessage(List<WMWinInfo> infoList)
    {
        stoped = true;
        car.speed = 0;
    }

    void Update()
    {
        // inited lets the first Update run even while stopped, so the street is filled before the
        // first spin.
        if (inited && stoped)
            return;
        inited = true;
        foreach (var streetlight in streetlights)
        {
            var pos = streetlight.transform.transform.localPosition;
            pos.x -= SPEED * Time.deltaTime;
            streetlight.transform.transform.localPosition = pos;
        }
        streetLightTimer -= Time.deltaTime;
        if (streetLightTimer < 0)
        {
            // A new streetlight is placed every 2 to 5 seconds just beyond xmax, with its bottom
            // on yGround.
            streetLightTimer = Random.Range(2f, 5f);
            SpriteRenderer streetlight;
            if (streetlightsPool.Count == 0)
            {
                streetlight = Instantiate(streetlightPrefab);
                streetlight.transform.SetParent(transform);
                streetlight.transform.localScale = Vector3.one;
            }
            else
            {
                streetlight = streetlightsPool[0];
                streetlightsPool.RemoveAt(0);
            }
            streetlight.transform.localPosition = new Vector3(drawBounds.xmax + streetlight.sprite.bounds.size.x / 2, yGround + streetlight.sprite.bounds.size.y / 2, 0);
            streetlights.Add(streetlight);
        }
        foreach (var house in houses)
        {
            var pos = house.transform.transform.localPosition;
            pos.x -= SPEED * Time.deltaTime;
            house.transform.transform.localPosition = pos;
        }
        while (max < drawBounds.xmax)
        {
            SpriteRenderer house;
            if (housesPool.Count == 0)
            {
                house = Instantiate(housePrefab);
                house.transform.SetParent(transform);
                house.transform.localScale = Vector3.one;
            }
            else
            {
                house = housesPool[0];
                housesPool.RemoveAt(0);
            }
            var sprite = housesSprites[Random.Range(0, housesSprites.Count)];
            house.sprite = sprite;
            house.name = index.ToString();
            index++;
            // Each house starts where the previous one ends. For example, if max is 0.3 and the
            // sprite is 0.5 wide, the centre goes to 0.55 and max becomes 0.8.
            house.transform.localPosition = new Vector3(max + house.sprite.bounds.size.x / 2, yGround + house.sprite.bounds.size.y / 2, 0);
            houses.Add(house);
        }
        // Front houses go back to the pool while the value from getMinX is below xmin; a pooled
        // house gets a new random sprite when reused.
        while (min < drawBounds.xmin)
        {
            housesPool.Add(houses[0]);
            houses.RemoveAt(0);
        }
        while (streetlights.Count > 0 && getMinX(streetlights[0]) < drawBounds.xmin)
        {
            streetlightsPool.Add(streetlights[0]);
            streetlights.RemoveAt(0);
        }
    }
}
