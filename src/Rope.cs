/*
 * Links a chain of hinged rigidbodies to an optional ConnectedBody and reacts when the rope's head
 * joint loses its connected body. Start gathers every child Rigidbody2D, the RopeNode head joint,
 * the RopeTail body and the hinge joints on ConnectedBody. Update then watches the head, and once
 * its connection is gone it disables the ConnectedBody hinge that holds the tail and sets every
 * node's mass to 0.12.
 */
using UnityEngine;

public class Rope : MonoBehaviour
{
	private Rigidbody2D Tail;
	private HingeJoint2D Head;
	public Transform ConnectedBody;
	private HingeJoint2D[] Joints;
	private Rigidbody2D[] RopeNodes;
	
	
	private bool Connected = true;
	
	// Use this for initialization
	void Start()
	{
		// GetComponentsInChildren also returns a Rigidbody2D on this object itself, and the array
		// order decides which nodes DrawLine joins.
		RopeNodes = this.transform.GetComponentsInChildren<Rigidbody2D>();
		Head = transform.Find("RopeNode").gameObject.GetComponent<HingeJoint2D>();
		Tail = transform.Find("RopeTail").gameObject.GetComponent<Rigidbody2D>();
		
		if(ConnectedBody != null)
		{
			Joints = ConnectedBody.GetComponents<HingeJoint2D>();
		}
	}
	
	void DrawLine()
	{
		Material material = Resources.Load("RopeMaterial",typeof (Material)) as Material;
		Material outlineMaterial = Resources.Load("RopeMaterialBlack",typeof (Material)) as Material;
		for(int i = 0; i < RopeNodes.Length; i++)
		{
			LineRenderer line = RopeNodes[i].gameObject.AddComponent<LineRenderer>();
			line.SetWidth(0.055f, 0.055f);
			line.material = material;
			line.sortingOrder = 3000;
			line.sortingLayerName = "Rope";
			// Each node's line runs from its hinge's connected body to the node, so every node
			// needs a HingeJoint2D with a connected body.
			line.SetPosition(0, RopeNodes[i].transform.GetComponent<HingeJoint2D>().connectedBody.position);
			line.SetPosition(1, RopeNodes[i].position);
		}
		
		// This loop stops one short because it joins each node to the next in array order.
		for(int i = 0; i < RopeNodes.Length-1; i++)
		{
			LineRenderer line = RopeNodes[i].transform.Find("Background").gameObject.AddComponent<LineRenderer>();
			line.SetWidth(0.11f, 0.11f);
			line.material = outlineMaterial;
			line.sortingOrder = 2999;
			line.sortingLayerName = "Rope";
			line.SetPosition(0, RopeNodes[i].position);
			line.SetPosition(1, RopeNodes[i+1].position);
		}
	}
	
	public void SetNodeSize(float size)
	{
		for(int i = 0; i < RopeNodes.Length; i++)
		{
			
			// Adds size to the current Y scale, so repeated calls accumulate instead of setting an
			// absolute height.
			RopeNodes[i].transform.localScale = new Vector2(
				RopeNodes[i].transform.localScale.x, RopeNodes[i].transform.localScale.y + size);
		}
	}
	
	void Update()
	{
		// If no joint on ConnectedBody links to Tail, Connected stays true and this block runs
		// again every frame.
		if(Connected && Head != null && Head.connectedBody == null)
		{
			if(ConnectedBody != null)
			{
				for(int i = 0; i < Joints.Length; i++)
				{
					if(Joints[i].connectedBody == Tail)
					{
						Joints[i].enabled = false;
						Connected = false;
					}
				}
			}
			else
			{
				Connected = false;
			}
			for(int i = 0; i < RopeNodes.Length; i++)
			{
				RopeNodes[i].mass = 0.12f;
			}
		}
	}
}
