/*
 * A pickup that spawns with a random item number and, once the player touches it, flies to the
 * player. On arrival it stores that number in the first empty item slot, sets the game state to
 * Play, starts the RespawnManager's Respawn2 coroutine and destroys itself.
 */
using UnityEngine;

public class Item_Dropped : MonoBehaviour {

    public PlayerManager Player;
    public GameManager GM;
    public RespawnManager RM;

    public GameObject[] ItemSlot;

    public Material[] ItemImg;
    public int ItemNumber;

    public int SlotNumber;
    public bool OnMove;

	// Use this for initialization
	void Awake () {
        Player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerManager>();
        GM = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        RM = GameObject.FindGameObjectWithTag("Respawn").GetComponent<RespawnManager>();

        // Slots are looked up by the names Item0, Item1 and Item2, and each must carry an Item
        // component.
        for (int i = 0; i < 3; i++)
        {
            string RootName = string.Format("Item{0}", i);
            ItemSlot[i] = GameObject.Find(RootName);
        }

        // The integer Random.Range excludes its upper bound, so this gives 1, 2 or 3, which also
        // indexes ItemImg.
        ItemNumber = Random.Range(1, 4);
        this.GetComponent<MeshRenderer>().material = ItemImg[ItemNumber];
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.transform.tag == "Player")
        {
            this.GetComponent<Rigidbody>().useGravity = false;
            this.GetComponent<MeshCollider>().isTrigger = true;
            // If no slot has Num 0, SlotNumber keeps its earlier value (0 by default), so that
            // slot receives the item.
            for(int i = 0; i < 3; i++ )
            {
                if (ItemSlot[i].GetComponent<Item>().Num == 0)
                {
                    SlotNumber = i;
                    break;
                }
            }
            OnMove = true;
        }
    }

    // Update is called once per frame
    void Update () {
		if (OnMove)
        {
            transform.position = Vector3.MoveTowards(this.transform.position, Player.transform.position, 20f * Time.deltaTime);
            // MoveTowards returns the target itself once it is within one step, which lets this
            // exact comparison succeed.
            if(this.transform.position == Player.transform.position)
            {
                ItemSlot[SlotNumber].GetComponent<Item>().Num = this.ItemNumber;
                GM.GS = GameState.Play;
                RM.StartCoroutine("Respawn2");
                Destroy(this.gameObject);
            }
        }
	}
}
