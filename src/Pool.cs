using System.Collections.Generic;

public class Pool<T> where T : new() {
	/// <summary>
	/// Node is a struct, so Get hands back a copy. Callers must pass that copy to Return and cannot
	/// toggle Active on it themselves.
	/// </summary>
	public struct Node {
		internal int NodeIndex;
		public T Item;
		public bool Active;		
	}

	public Node[] Nodes;
	private Queue<int> Available;	
	
	public Pool(int capacity) {		
		Nodes = new Node[capacity];
		Available = new Queue<int>(capacity);		
		
		for(int i = 0; i < capacity; i++) {			
			Nodes[i] = new Node();
			Nodes[i].Active = false;
			Nodes[i].NodeIndex = i;
			Nodes[i].Item = new T();
			Available.Enqueue(i);					
		}
	}
	
	/// <summary>
	/// Gets the available count.
	/// </summary>
	public int AvailableCount {
		get { return Available.Count; }
	}
	
	/// <summary>
	/// Gets the capacity.
	/// </summary>
	public int Capacity {
		get { return Nodes.Length; }
	}
	
	/// <summary>
	/// Resets the pool.
	/// </summary>
	public void Clear() {
		// This marks every node free again but keeps the existing Item instances. Nodes still held
		// by callers become reusable.
		Available.Clear();
		
		for(int i = 0; i < Nodes.Length; i++) {
			Nodes[i].Active = false;
			Available.Enqueue(i);
		}
	}
	
	/// <summary>
	/// Gets the first available item.
	/// </summary>
	/// <returns>The first inactive NODE found.</returns>
	public Node Get() {				
		// Queue.Dequeue throws InvalidOperationException when every node is in use.
		int index = Available.Dequeue();
		Nodes[index].Active = true;
		return Nodes[index];
	}

	/// <summary>
	/// Returns a specified NODE.
	/// </summary>
	/// <param name="node">The node to return.</param>
	public void Return(Node node) {
		// Both checks must pass, so returning the same node twice enqueues its index only once.
		if(node.Active && Nodes[node.NodeIndex].Active) {
			Nodes[node.NodeIndex].Active = false;
			Available.Enqueue(node.NodeIndex);
		}
	}
}
