/*
 * Drags a row of map items sideways: items sit 10 units apart on x, dragging moves this transform
 * against the mouse, and release tweens it to the nearest item. After the snap it recolours the
 * global light, swaps ground, mountain and tree textures on three shared materials, and enables
 * only that item's collider so only the centred map is clickable. Start also resets the saved
 * "p1WinStreak" to 0.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class MapScroller : MonoBehaviour
{
    public static MapScroller instance;
    public List<GameObject> mapScrollItems = new List<GameObject>();
    public List<Material> materials = new List<Material>();

    public List<Texture> ground = new List<Texture>();
    public List<Texture> mountains = new List<Texture>();
    public List<Texture> trees = new List<Texture>();

    /// <summary>
    /// Each entry is an RGB colour in 0 to 255 units; ChangeLights divides by 255.
    /// </summary>
    public List<Vector3> lightSettings = new List<Vector3>();
    public Light globalLight;
    public float scrollSpeed = 10;

    private List<BoxCollider> scrollItemsColliders = new List<BoxCollider>();
    private Vector3 initScrollPos = Vector3.zero;
    private Vector3 prevScrollPos = Vector3.zero;
    private Tweener tweener;
    private bool scrolling;

    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        DOTween.Init(true, true, LogBehaviour.ErrorsOnly);

        PlayerPrefs.SetInt("p1WinStreak", 0);

        for (int i = 0; i < mapScrollItems.Count; i++)
        {
            mapScrollItems[i].transform.position = new Vector3(i * 10, 0, 0);
            scrollItemsColliders.Add(mapScrollItems[i].GetComponent<BoxCollider>());
            if (i != 0)
            {
                scrollItemsColliders[i].enabled = false;
            }
        }

        ChangeMaterialTextures(0);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            scrolling = true;
        }

        if (Input.GetMouseButtonUp(0))
        {
            scrolling = false;
            initScrollPos = Vector3.zero;
            prevScrollPos = Vector3.zero;
            SnapToClosest();
        }

        if (!scrolling)
            return;

        // prevScrollPos is zero after a release, so a drag's first frame only records the mouse
        // position, keeping the first delta from being measured from the origin.
        if (prevScrollPos == Vector3.zero)
        {
            prevScrollPos = Input.mousePosition;
            return;
        }

        Vector3 totalMovement = Input.mousePosition - prevScrollPos;
        // The x delta is inverted and scaled: a 2 pixel drag right with scrollSpeed 10 moves x by
        // -20.
        totalMovement = new Vector3(-1 * totalMovement.x * scrollSpeed, 0, 0);

        // Once past either end item, movement stops for the rest of the drag, even back inward,
        // until the snap on release returns it to an item.
        if (transform.position.x < mapScrollItems[0].transform.position.x || transform.position.x > mapScrollItems[mapScrollItems.Count - 1].transform.position.x)
            return;

        transform.position += totalMovement;

        prevScrollPos = Input.mousePosition;
    }

    private void SnapToClosest()
    {
        List<float> distancesToCheck = new List<float>();
        foreach (GameObject item in mapScrollItems)
        {
            distancesToCheck.Add(Vector3.Distance(item.transform.position, transform.position));
        }

        // On a tie, IndexOf returns the first matching item.
        float distOfItemNearestToTransform = Mathf.Min(distancesToCheck.ToArray());
        int indexOfItemNearestToTransform = distancesToCheck.IndexOf(distOfItemNearestToTransform);

        Vector3 posToAdjustTo = new Vector3(mapScrollItems[indexOfItemNearestToTransform].transform.position.x, transform.position.y, transform.position.z);

        // Light, textures and colliders change only once the 0.5 second snap tween completes.
        transform.DOMove(posToAdjustTo, 0.5f).OnComplete(() =>
        {
            ChangeLights(indexOfItemNearestToTransform);
            ChangeMaterialTextures(indexOfItemNearestToTransform);

            for (int i = 0; i < scrollItemsColliders.Count; i++)
            {
                if (indexOfItemNearestToTransform == i)
                {
                    scrollItemsColliders[i].enabled = true;
                }
                else
                {
                    scrollItemsColliders[i].enabled = false;
                }
            }
        });

    }

    private void ChangeMaterialTextures(int index)
    {
        // All texture lists share the map index; materials needs at least three entries.
        materials[0].mainTexture = ground[index];
        materials[1].mainTexture = mountains[index];
        materials[2].mainTexture = trees[index];
    }

    private void SetCollidersEnabled(bool value)
    {
        for (int i = 0; i < scrollItemsColliders.Count; i++)
        {
            scrollItemsColliders[i].enabled = value;
        }
    }
    private void ChangeLights(int index)
    {
        globalLight.DOColor(new Color(lightSettings[index].x / 255, lightSettings[index].y / 255, lightSettings[index].z / 255), 1);
    }
}
