/*
 * Runs timed actions one queued node after another. An action takes the frame's delta time and
 * returns true when it is done. A Node holds actions that run side by side (a move and a fade of
 * the same object) and is done when all of them are; then the nodes attached as its next nodes
 * start, side by side again, so a node with several next nodes forks into parallel chains. The
 * queue runs only its first node, frame by frame, until that node and everything attached under it
 * has finished, then moves on to the next. PushTime ends pending work at once by running the queue
 * with that much time per step, until it is empty or its first node waits on something other than
 * time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActionQueue
{
    public class Node
    {
        private readonly List<Func<float, bool>> m_Actions = new List<Func<float, bool>>();
        private readonly List<Node> m_NextNodes = new List<Node>();

        public bool finished
        {
            get { return m_Actions.Count == 0 && m_NextNodes.Count == 0; }
        }

        /// <summary>
        /// Adds an action that runs together with this node's other actions; returns this node so
        /// calls can be chained.
        /// </summary>
        public Node PushAction(Func<float, bool> action)
        {
            m_Actions.Add(action);
            return this;
        }

        /// <summary>
        /// Attaches a node that starts once this node's own actions are done; returns this node.
        /// </summary>
        public Node Attacth2SelfNextNode(Node node)
        {
            m_NextNodes.Add(node);
            return this;
        }

        /// <summary>
        /// Attaches a node as Attacth2SelfNextNode does, and returns the attached node.
        /// </summary>
        public Node Attacth2SelfNextNodeReturnNext(Node node)
        {
            m_NextNodes.Add(node);
            return node;
        }

        /// <summary>
        /// One step: runs the pending own actions, or, once they are all done, the next nodes.
        /// Returns how many actions finished in this step, here and below.
        /// </summary>
        public int Update(float deltaTime)
        {
            int done = 0;
            if (m_Actions.Count != 0)
            {
                for (int i = 0; i < m_Actions.Count; ++i)
                {
                    if (m_Actions[i](deltaTime))
                    {
                        m_Actions.RemoveAt(i);
                        --i;
                        ++done;
                    }
                }
                return done;
            }
            for (int i = 0; i < m_NextNodes.Count; ++i)
            {
                Node next = m_NextNodes[i];
                done += next.Update(deltaTime);
                if (next.finished)
                {
                    m_NextNodes.RemoveAt(i);
                    --i;
                    ++done;
                }
            }
            return done;
        }
    }

    private readonly List<Node> m_Nodes = new List<Node>();

    public bool finished
    {
        get { return m_Nodes.Count == 0; }
    }

    /// <summary>
    /// Queues a new node holding the action and returns that node, so more actions can join it and
    /// next nodes can be attached to it.
    /// </summary>
    public Node PushAction(Func<float, bool> action)
    {
        return PushNode(new Node().PushAction(action));
    }

    public Node PushNode(Node node)
    {
        m_Nodes.Add(node);
        return node;
    }

    /// <summary>
    /// Runs the first node for this frame with Time.deltaTime and drops it once it has finished.
    /// </summary>
    public void Update()
    {
        Step(Time.deltaTime);
    }

    /// <summary>
    /// Gives the queue this much time per step until it is empty or a step finishes nothing, so
    /// timed actions (delays, moves, fades) complete now and their end callbacks run, while an
    /// action that waits on a condition keeps waiting for later frames.
    /// </summary>
    public void PushTime(float time)
    {
        while (m_Nodes.Count != 0 && Step(time) != 0)
        {
        }
    }

    private int Step(float deltaTime)
    {
        if (m_Nodes.Count == 0)
        {
            return 0;
        }
        Node head = m_Nodes[0];
        int done = head.Update(deltaTime);
        if (head.finished)
        {
            m_Nodes.Remove(head);
            ++done;
        }
        return done;
    }
}
