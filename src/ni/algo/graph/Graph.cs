using System;
using System.Collections.Generic;

namespace ni.algo.graph
{
	public class Node<T>
	{
		private readonly T myValue;
		public readonly List<Node<T>> myLinks = new List<Node<T>>();
		public int myCost;
		public Node<T> myPrevious;
		public bool myVisited;

		public Node(T value)
		{
			myValue = value;
		}

		public T getValue()
		{
			return myValue;
		}
	}

	/// <summary>
	/// Nodes holding values, linked both ways.
	/// </summary>
	public class Graph<T>
	{
		private readonly Dictionary<T, Node<T>> myNodes = new Dictionary<T, Node<T>>();

		public Node<T> addNode(T value)
		{
			Node<T> node = new Node<T>(value);
			myNodes.Add(value, node);
			return node;
		}

		public void link(T first, T second)
		{
			getNode(first).myLinks.Add(getNode(second));
			getNode(second).myLinks.Add(getNode(first));
		}

		public Node<T> getNode(T value)
		{
			return myNodes[value];
		}

		public IEnumerable<T> getValues()
		{
			return myNodes.Keys;
		}

		/// <summary>
		/// Forgets what the last search marked on the nodes.
		/// </summary>
		public void clearNodeStates()
		{
			foreach (Node<T> node in myNodes.Values)
			{
				node.myCost = int.MaxValue;
				node.myPrevious = null;
				node.myVisited = false;
			}
		}
	}

	/// <summary>
	/// The cheapest path between two nodes, entering a node costing what cost gives for it.
	/// </summary>
	public static class WaveSearch<T>
	{
		/// <summary>
		/// Fills result with the path from start to finish, both included, and returns it; it stays
		/// empty when finish cannot be reached. The graph's node states must be cleared first.
		/// </summary>
		public static List<Node<T>> findPath(Node<T> start, Node<T> finish, Func<T, int> cost, List<Node<T>> result)
		{
			List<Node<T>> wave = new List<Node<T>>();
			start.myCost = 0;
			wave.Add(start);
			while (wave.Count > 0)
			{
				Node<T> cheapest = wave[0];
				foreach (Node<T> node in wave)
				{
					if (node.myCost < cheapest.myCost)
					{
						cheapest = node;
					}
				}
				wave.Remove(cheapest);
				cheapest.myVisited = true;
				if (cheapest == finish)
				{
					break;
				}
				foreach (Node<T> next in cheapest.myLinks)
				{
					int nextCost = cheapest.myCost + cost(next.getValue());
					if (!next.myVisited && nextCost < next.myCost)
					{
						next.myCost = nextCost;
						next.myPrevious = cheapest;
						if (!wave.Contains(next))
						{
							wave.Add(next);
						}
					}
				}
			}
			if (finish.myVisited)
			{
				for (Node<T> node = finish; node != null; node = node.myPrevious)
				{
					result.Insert(0, node);
				}
			}
			return result;
		}
	}
}
