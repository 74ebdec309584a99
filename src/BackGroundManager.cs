/*
 * Builds and scrolls a side-view backdrop around the player. Start picks one of four themes at
 * random. Each theme's Make method clears spawned props through RefreshMap, then assigns wall,
 * floor and far-background sprites; MakeWall and MakeFloor supply each sprite index through the
 * shared fields previous and current. LateUpdate keeps the far layer in parallax and the ground
 * collider under the player. BgMove moves the outermost wall and floor pieces from one end of the
 * row to the other, so a fixed set of pieces covers an unbounded walk, and Map also selects the
 * looping music clip.
 */
using UnityEngine;

public class BackGroundManager : MonoBehaviour {

    public GameManager GM;
    public GameObject Player;
    public GameObject GroundCollider;

    public GameObject[] Blocks;

    public Vector3 BlockPosition;
    public float PositionX;

    public SpriteRenderer[] Walls;
    public GameObject[] Ground;
    public GameObject FarBG;

    public Sprite[] WallImgs;
    public Sprite[] World2WallImgList;
    public Sprite[] World3WallImgList;
    public Sprite[] World4WallImgList;
    public Sprite[] Endless_WallImgs;

    public Sprite[] GroundImg;
    public Sprite[] Endless_GroundImgs;

    public GameObject[] SunShine;
    public Sprite[] FarBGImgList;
    public GameObject TorchFire;

    public AudioSource BackGroundAS;
    public AudioClip[] BackGroundAC;

    /// <summary>
    /// roll, previous and current are shared by MakeWall and MakeFloor, so the index a floor must
    /// avoid can be the one left by the last wall; previous starts at 0.
    /// </summary>
    int roll, previous, current;
    /// <summary>
    /// Theme index 0 to 3 chosen in Start; RePlayBG reuses it to pick the same music clip, so
    /// BackGroundAC needs at least four entries.
    /// </summary>
    int Map;

    /// <summary>
    /// These four must start as pieces from Ground and Walls; BgMove only ever replaces them with a
    /// piece lying further out in x.
    /// </summary>
    public GameObject RightGround;
    public GameObject LeftGround;

    public GameObject RightWall;
    public GameObject LeftWall;

    public Sprite[] img_world_5_wall;
    public Sprite[] img_world_5_floor;

    void Start () {

		// Both sun objects are enabled before the theme is built; World5BgMake is the one theme
		// that then hides them.
		SunShine[0].SetActive (true);
		SunShine[1].SetActive (true);

        // Random.Range with ints excludes the upper bound, so Map is 0, 1, 2 or 3, one per branch
        // below.
        Map = Random.Range(0, 4);

        if(Map == 0)
            BgMake();
        if(Map == 1)
            EndlessBgMake();
        if(Map == 2)
            World4BgMake();

        if(Map == 3)
            World5BgMake();



        BackGroundAS.clip = BackGroundAC[Map];
        BackGroundAS.Play();

        // Runs one recycling pass right after the pieces have been given their sprites.
        GM.BM.BgMove();
    }

    void LateUpdate()
    {
        // Parallax: the far layer moves opposite to the player at 1/5.5 of its x, e.g. a player at
        // x = 11 gives a layer x of -2.
        if (-35.0f < Player.transform.position.x || Player.transform.position.x < 35.0f)
        {
            // 평균 170%보다 먼 거리는 베경의 약간의 움직임으로 숨기도록.
            // 베경의 움직임 = 캐릭터의 움직임 / -5.5인 값 지우지마라.
            FarBG.transform.localPosition = new Vector3(Player.transform.position.x / -5.5f, 0.77f, 3);
        }

        // Past ±35 these checks overwrite the value above with a fixed ∓6.36, which is 35 / 5.5,
        // so the layer stops at the point the parallax had reached.
        if(Player.transform.position.x > 35.0f)
        {
            FarBG.transform.localPosition = new Vector3(-6.36f, 0.77f, 3);
        }
        if(Player.transform.position.x < -35.0f)
        {
            FarBG.transform.localPosition = new Vector3(6.36f, 0.77f, 3);
        }


        // 콜리더는 플레이어가 잘 갇힐수 있도록.
        GroundCollider.transform.position = new Vector3(Player.transform.position.x, GroundCollider.transform.position.y, GroundCollider.transform.position.z);

    }

    /// <summary>
    /// Recycles pieces without spawning. It first finds the extreme ground and wall pieces by x,
    /// then moves a piece lying more than 40 (ground) or 45 (walls) units from the player on one
    /// side to just past the opposite end. Each call moves at most one ground and one wall piece
    /// per side.
    /// </summary>
    public void BgMove()
    {

        // 가장 바깥쪽 벽을 구하는 부분

        for (int i = 0; i < Ground.Length; ++i)
        {
            // Compares against the current references rather than resetting them, so after a piece
            // is moved the next scan still finds the true outermost piece on both ends.
            if (RightGround.transform.position.x < Ground[i].transform.position.x)
            {
                RightGround = Ground[i];
            }

            if (LeftGround.transform.position.x > Ground[i].transform.position.x)
            {
                LeftGround = Ground[i];
            }
        }

        for(int i = 0; i < Walls.Length; i++)
        {

            if(RightWall.gameObject.transform.position.x < Walls[i].transform.position.x)
            {
                RightWall = Walls[i].gameObject;
            }

            if(LeftWall.gameObject.transform.position.x > Walls[i].transform.position.x)
            {
                LeftWall = Walls[i].gameObject;
            }
        }
       

        // 배경을 구성하는 벽과 바닥의 움직임에 대한 코드 바닥코드는 가장자리에 설치하도록 만들어져 있음.
        
        if (RightGround.transform.position.x - Player.transform.position.x > 40.0f)
        {
            // Example: player at 0, RightGround at 41, LeftGround at -9, so RightGround moves to
            // -13.5, 4.5 units beyond the left end.
            RightGround.transform.position = new Vector3(LeftGround.transform.position.x - 4.5f, RightGround.transform.position.y, RightGround.transform.position.z);
        }

        if (Player.transform.position.x - LeftGround.transform.position.x > 40.0f)
        {
            LeftGround.transform.position = new Vector3(RightGround.transform.position.x + 4.5f, LeftGround.transform.position.y, LeftGround.transform.position.z);
        }

        if(RightWall.gameObject.transform.position.x - Player.transform.position.x > 45.0f)
        {
            // Walls use a 6-unit step and a 45-unit threshold, wider than the floor's 4.5 and 40.
            RightWall.transform.position = new Vector3(LeftWall.transform.position.x - 6.0f, RightWall.transform.position.y, RightWall.transform.position.z);
        }

        if(Player.transform.position.x - LeftWall.gameObject.transform.position.x > 45.0f)
        {
            LeftWall.transform.position = new Vector3(RightWall.transform.position.x + 6.0f, LeftWall.transform.position.y, LeftWall.transform.position.z);
        }

    }

    /// <summary>
    /// Restarts the music of the theme chosen in Start.
    /// </summary>
    public void RePlayBG()
    {
        BackGroundAS.clip = BackGroundAC[Map];
        BackGroundAS.Play();
    }

    /// <summary>
    /// Clears what the previous theme spawned: objects tagged Object, the far-layer torch, and the
    /// first child of each wall, which is where EndlessBgMake parents its torch clones.
    /// </summary>
    public void RefreshMap()
    {

        // Object 태그를 가진 게임오브젝트를 찾아
        GameObject[] item = GameObject.FindGameObjectsWithTag("Object");
        // 모두 지우기 --> 유지하고 싶은 아이템은 Object 태그로 하지 말고 다른 태그로
        for (int i = 0; i < item.Length; i++)
        {
            Destroy(item[i]);
        }

        // Transform.Find with a plain name searches direct children only, so FarBG needs a child
        // named TorchFire or the .gameObject access throws.
        GameObject torch = FarBG.transform.Find("TorchFire").gameObject;
        torch.SetActive(false);

        // 벽의 자식도 있을수 있으니 자식들도 먼저 찾아주자.
        for (int i = 0; i < Walls.Length; i++)
        {
            // Only child index 0 is destroyed, matching the single torch EndlessBgMake adds per
            // wall.
            if( Walls[i].transform.childCount > 0)
            {
                GameObject TorchClone = Walls[i].transform.GetChild(0).gameObject;
                Destroy(TorchClone);
            }
        }
    }

    /// <summary>
    /// Theme 0: wall sprites from WallImgs and floor sprites from GroundImg, each index drawn fresh
    /// per piece so neighbouring pieces differ.
    /// </summary>
    public void BgMake()
    {
        RefreshMap();
        FarBG.GetComponent<SpriteRenderer>().sprite = FarBGImgList[1];
        for (int i = 0; i < Walls.Length; i++)
        {
            MakeWall();
            Walls[i].sprite = WallImgs[current];

        }
        foreach (GameObject grounds in Ground)
        {
            MakeFloor();
            grounds.GetComponent<SpriteRenderer>().sprite = GroundImg[current];
        }
        // Sun shafts land at a random x between -7 and 0 and between 5 and 14, so the two are at
        // least 5 units apart.
        float PositionXX = Random.Range(-7f, 0f);
        float PositionXY = Random.Range(5f, 14f);
        SunShine[0].transform.position = new Vector3(PositionXX, 1, -5);
        SunShine[1].transform.position = new Vector3(PositionXY, 1, -5);
    }

    /// <summary>
    /// Uses World2WallImgList for walls, but every floor gets GroundImg[3] and MakeFloor is not
    /// called.
    /// </summary>
    public void WorldBgMake()
    {
        RefreshMap();
        FarBG.GetComponent<SpriteRenderer>().sprite = FarBGImgList[2];
        for (int i = 0; i < Walls.Length; i++)
        {
            MakeWall();
            Walls[i].sprite = World2WallImgList[current];

        }
        foreach (GameObject grounds in Ground)
        {
            grounds.GetComponent<SpriteRenderer>().sprite = GroundImg[3];
        }
        float PositionXX = Random.Range(-7f, 0f);
        float PositionXY = Random.Range(5f, 14f);
        SunShine[0].transform.position = new Vector3(PositionXX, 1, -5);
        SunShine[1].transform.position = new Vector3(PositionXY, 1, -5);
    }


    /// <summary>
    /// Uses World3WallImgList for walls and the single floor sprite GroundImg[4].
    /// </summary>
    public void World3BgMake()
    {
        RefreshMap();
        FarBG.GetComponent<SpriteRenderer>().sprite = FarBGImgList[3];
        for (int i = 0; i < Walls.Length; i++)
        {
            MakeWall();
            Walls[i].sprite = World3WallImgList[current];

        }
        foreach (GameObject grounds in Ground)
        {
            grounds.GetComponent<SpriteRenderer>().sprite = GroundImg[4];
        }
        float PositionXX = Random.Range(-7f, 0f);
        float PositionXY = Random.Range(5f, 14f);
        SunShine[0].transform.position = new Vector3(PositionXX, 1, -5);
        SunShine[1].transform.position = new Vector3(PositionXY, 1, -5);
    }

    /// <summary>
    /// Map 2: World4WallImgList walls, random floor sprites from GroundImg, far layer
    /// FarBGImgList[4].
    /// </summary>
    public void World4BgMake()
    {

        RefreshMap();
        FarBG.GetComponent<SpriteRenderer>().sprite = FarBGImgList[4];
        for (int i = 0; i < Walls.Length; i++)
        {
            MakeWall();
            Walls[i].sprite = World4WallImgList[current];

        }
        foreach (GameObject grounds in Ground)
        {
            MakeFloor();
            grounds.GetComponent<SpriteRenderer>().sprite = GroundImg[current];
        }
        float PositionXX = Random.Range(-7f, 0f);
        float PositionXY = Random.Range(5f, 14f);
        SunShine[0].transform.position = new Vector3(PositionXX, 1, -5);
        SunShine[1].transform.position = new Vector3(PositionXY, 1, -5);
    }

    /// <summary>
    /// Map 3: its own wall and floor lists; the sun shafts are hidden instead of repositioned.
    /// </summary>
    public void World5BgMake()
    {
        RefreshMap();
        FarBG.GetComponent<SpriteRenderer>().sprite = FarBGImgList[5];

        for (int i = 0; i < Walls.Length; i++)
        {
            MakeWall();
            Walls[i].sprite = img_world_5_wall[current];

        }
        foreach (GameObject grounds in Ground)
        {
			MakeFloor();
			grounds.GetComponent<SpriteRenderer>().sprite = img_world_5_floor[current];
        }
        float PositionXX = Random.Range(-7f, 0f);
        float PositionXY = Random.Range(5f, 14f);
		SunShine[0].SetActive (false);
		SunShine[1].SetActive (false);
    }


    /// <summary>
    /// Map 1: lights the far-layer torch and adds a torch to each wall whose sprite index is 2 or
    /// 3.
    /// </summary>
    public void EndlessBgMake()
    {

        RefreshMap();
        FarBG.GetComponent<SpriteRenderer>().sprite = FarBGImgList[0];

        GameObject torch = FarBG.transform.Find("TorchFire").gameObject;
        torch.SetActive(true);

        for (int i = 0; i < Walls.Length; i++)
        {
            MakeWall();
            Walls[i].sprite = Endless_WallImgs[current];

            if(current == 2 || current == 3)
            {
                // The torch sits 1.4 above the wall's origin at z = -1.
                Vector3 TorchPosition = new Vector3(Walls[i].transform.position.x, Walls[i].transform.position.y + 1.4f, -1);
                GameObject Clone = Instantiate(TorchFire, TorchPosition, transform.rotation) as GameObject;
                // Parenting makes the torch travel with its wall when BgMove relocates it, and
                // lets RefreshMap find it as child 0.
                Clone.transform.parent = Walls[i].transform;
            }
        }

        foreach (GameObject grounds in Ground)
        {
            MakeFloor();
            grounds.GetComponent<SpriteRenderer>().sprite = Endless_GroundImgs[current];
        }

        float PositionXX = Random.Range(-7f, 0f);
        float PositionXY = Random.Range(5f, 14f);
        SunShine[0].transform.position = new Vector3(PositionXX, 1, -5);
        SunShine[1].transform.position = new Vector3(PositionXY, 1, -5);
    }


    /// <summary>
    /// Picks a wall sprite index 0 to 3 that differs from previous by rerolling; e.g. previous 2,
    /// rolls 2 then 0, so current and previous become 0. Since previous starts at 0, the first wall
    /// built after the component is created cannot get index 0.
    /// </summary>
    void MakeWall()
    {
        roll = Random.Range(0, 4);
        while (roll == previous)
        { roll = Random.Range(0, 4); }
        if (roll != previous)
        { current = roll; }
        previous = current;
    }

    /// <summary>
    /// Same as MakeWall over 0 to 2; if previous is 3 from a wall, the first roll is always
    /// accepted.
    /// </summary>
    void MakeFloor()
    {
        roll = Random.Range(0, 3);
        while (roll == previous)
        { roll = Random.Range(0, 3); }
        if (roll != previous)
        { current = roll; }
        previous = current;
    }
}
