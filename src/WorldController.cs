/*
 * Runs the world map screen. It picks the item for the current level, loads a shared scene
 * additively to find the ball, the path and the canvas, then uses DOTween to animate the ball
 * along path segments as the player steps between items. Each item index maps to level baseIndex +
 * index and to the path segment that ends at that item. Selection only takes effect once Start has
 * built the path. StartLevel stores the chosen level both globally and in saved prefs.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WorldController : BaseController
{
    public CanvasWorld canvasWorld;
    public WorldItem[] items;
    public KeyCode keyLeft = KeyCode.LeftArrow;
    public KeyCode keyRight = KeyCode.RightArrow;
    public KeyCode keyBack = KeyCode.Escape;

    public event Action OnLevelChanged;

    /// <summary>
    /// path[i] holds the waypoints under the i-th child of "Path"; the ball rests on item k at the
    /// last waypoint of path[k].
    /// </summary>
    private Transform[][] path;
    private Transform ball;
    private Transform ballMesh;
    private Sequence ballSequence;

    private int activeItem;

    IEnumerator Start()
    {

        GameManager.Initialize();

        // Integer division finds the world of the current level; e.g. with 10 levels per world,
        // level 23 is in world 2 and selects item 3.
        bool isLevelInWorld = (GameManager.level / GameManager.levelsPerWorld) == GameManager.world;
        activeItem = isLevelInWorld ? GameManager.level % GameManager.levelsPerWorld : 0;

        int baseIndex = GetBaseIndex();
        for (int i = 0; i < items.Length; ++i)
        {
            items[i].Initialize(this, i, GameManager.levelData[baseIndex + i].crystals, i == activeItem);
        }

        if (GameManager.levelMusic > 0)
            FadeInMusic(1f);

        // The ball, the path and the canvas live in the shared scene, so they are looked up only
        // after it has finished loading.
        yield return SceneManager.LoadSceneAsync(GameManager.SceneWorldShared, LoadSceneMode.Additive);

        if (navigationManager == null)
        {
            navigationManager = FindObjectOfType<NavigationManager>();
            canvasWorld = navigationManager.navigationElements [0].GetComponent<CanvasWorld>();
        }

        ball = GameObject.FindGameObjectWithTag("Player").transform;
        ballMesh = ball.transform.FindChild("Ball");

        Transform p = GameObject.Find("Path").transform;
        path = new Transform[p.childCount][];

        for (int i = 0; i < p.childCount; ++i)
        {
            Transform t = p.GetChild(i);
            path[i] = new Transform[t.childCount];

            for (int j = 0; j < t.childCount; ++j)
                path[i][j] = t.GetChild(j);
        }

        // Plays segments 0 through activeItem, so the ball rolls from the start of the path to the
        // selected item.
        MoveBall(0, activeItem + 1, true, 5f);
    }

    void OnDestroy()
    {
        // Kills the tweens so they stop driving the ball transforms once this object is gone.
        if (ballSequence != null)
            ballSequence.Kill();
    }

    void Update()
    {
        // Keys wait for the shared scene, which holds the ball, the path and the canvas.
        if (path == null)
            return;

        if (Input.GetKeyDown(keyLeft))
            PrevLevel();
        else if (Input.GetKeyDown(keyRight))
            NextLevel();
        else if (Input.GetKeyDown(keyBack))
            canvasWorld.OnMenuClick();
    }

    public void PrevLevel()
    {
        SelectLevel(activeItem - 1);
    }

    public void NextLevel()
    {
        SelectLevel(activeItem + 1);
    }

    public int GetBaseIndex()
    {
        return GameManager.world * GameManager.levelsPerWorld;
    }

    public int GetLevelIndex()
    {
        return activeItem;
    }

    public void SelectLevel(int index)
    {

        // Reselecting the same item, leaving the item range or selecting before the shared scene
        // has loaded is a no-op, so no sound, button update or event fires.
        if (activeItem == index || path == null)
            return;

        if (index < 0 || index >= items.Length)
            return;

        // Moving forward plays the segments after the current item up to the new one, e.g. going
        // from 1 to 3 uses segments 2 and 3. Moving back builds those same segments and plays them
        // in reverse.
        if (activeItem < index)

            MoveBall(activeItem + 1, index + 1, true, 5f);
        else
            MoveBall(index + 1, activeItem + 1, false, 5f);

        items[activeItem].SetActive(false);
        items[index].SetActive(true);

        activeItem = index;

        canvasWorld.PlayClickSfx();
        canvasWorld.UpdateButtons();

        if (OnLevelChanged != null)
            OnLevelChanged();
    }

    public void StartLevel()
    {
        // E.g. world 2 with 10 levels per world and item 3 gives level 23.
        GameManager.level = GetBaseIndex() + GetLevelIndex();

        StorageManager.PlayerPrefsSetInt(StorageManager.KeyLevel, GameManager.level);
        StorageManager.Save();
    }

    private void MoveBall(int from, int to, bool forward, float velocity)
    {
        // A move interrupted midway leaves the mesh partly turned, so its rotation is zeroed
        // before the next sequence starts.
        if (ballSequence != null && ballSequence.IsPlaying())
        {
            ballSequence.Kill();
            ballMesh.localEulerAngles = Vector3.zero;
        }

        ballSequence = DOTween.Sequence();

        float before = 0;
        // Degrees the mesh turns per leg; a velocity of 5 gives 360, one full turn whatever the
        // leg's length.
        float f = velocity * 1.5f * 48f;

        for (int i = from; i < to; ++i)
        {
            Transform[] p = path[i];

            for (int j = 1; j < p.Length; ++j)
            {
                Vector3 positionTo = p[j].position;
                Vector3 positionFrom = p[j - 1].position;

                Ease ease = Ease.Linear;

                // The first leg snaps the ball to its start point and eases in; the last leg eases
                // out, so a multi-segment move starts and stops smoothly.
                if (i == from && j == 1)
                {
                    ball.position = positionFrom;
                    ease = Ease.InSine;
                }
                else if (i == to - 1 && j == p.Length - 1)
                    ease = Ease.OutSine;
                else
                    ease = Ease.Linear;      

                float d = Vector3.Distance(positionTo, positionFrom);
                // Each leg takes distance over speed, e.g. 10 units at 5 takes 2 seconds.
                float duration = d / velocity;

                ballSequence.Append(ball.DOMove(positionTo, duration).SetEase(ease));

                Vector3 rot = Vector3.zero;

                // Travel along +z adds rotation about x, and travel along +x subtracts rotation
                // about z, turning the mesh in its direction of travel.
                if (positionTo.z > positionFrom.z)
                    rot.x += f;
                else if (positionTo.z < positionFrom.z)
                    rot.x -= f;
                
                if (positionTo.x > positionFrom.x)
                    rot.z -= f;
                else if (positionTo.x < positionFrom.x)
                    rot.z += f;

                // Inserted at the leg's start time, so the spin runs alongside the move appended
                // above.
                ballSequence.Insert(before, ballMesh.DOLocalRotate(rot, duration, RotateMode.LocalAxisAdd).SetEase(ease));

                before += duration;
            }
        }

        if (forward)
            ballSequence.PlayForward();
        else
        {
            // Jumps to the end of the forward sequence, so playing backwards starts at the current
            // item and ends at the new one.
            ballSequence.Goto(before);
            ballSequence.PlayBackwards();
        }
    }
}
