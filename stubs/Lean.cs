// Stand-in for the Lean Transition asset (Lean.Transition): eased moves of a transform's local
// position over game time, driven each frame by the engine loop.
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Transition
{
    public enum LeanEase { Smooth }

    public static class LeanTransitionExtensions
    {
        // Moves localPosition from where it is when the transition starts to position over duration seconds.
        public static Transform localPositionTransition(this Transform target, Vector3 position, float duration, LeanEase ease)
        {
            LeanTransition.Add(target, position, duration);
            return target;
        }

        // The next transition on this transform starts when the ones registered before it end.
        public static Transform JoinTransition(this Transform target)
        {
            LeanTransition.Join(target);
            return target;
        }
    }

    internal static class LeanTransition
    {
        sealed class Move
        {
            internal Transform target;
            internal Vector3 from, to;
            internal float duration;
            internal double elapsed;
            internal List<Move> after;
            internal bool begun, done;
        }

        static readonly List<Move> moves = new List<Move>();
        static readonly Dictionary<Transform, List<Move>> joins = new Dictionary<Transform, List<Move>>();

        internal static void Add(Transform target, Vector3 position, float duration)
        {
            if (!joins.Remove(target, out List<Move> after)) after = new List<Move>();
            moves.Add(new Move { target = target, to = position, duration = duration, after = after });
        }

        internal static void Join(Transform target)
        {
            joins[target] = moves.FindAll(m => ReferenceEquals(m.target, target) && !m.done);
        }

        internal static void Step(float deltaTime)
        {
            foreach (Move m in moves)
                if (!m.begun && m.after.TrueForAll(p => p.done))
                {
                    m.begun = true;
                    if (m.target != null) m.from = m.target.localPosition;
                }
            foreach (Move m in moves.ToArray())
            {
                if (!m.begun || m.done) continue;
                if (m.target == null) { m.done = true; continue; }
                m.elapsed += deltaTime;
                float progress = m.elapsed >= m.duration - 1e-5 ? 1f : (float)(m.elapsed / m.duration);
                float eased = progress * progress * (3 - 2 * progress);
                m.target.localPosition = Vector3.Lerp(m.from, m.to, eased);
                m.done = progress >= 1f;
            }
            moves.RemoveAll(m => m.done);
        }

        internal static void Clear()
        {
            moves.Clear();
            joins.Clear();
        }
    }
}
