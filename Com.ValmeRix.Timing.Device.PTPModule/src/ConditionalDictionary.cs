/*
 * Maps each key to a list of boolean conditions and folds them into one answer using a strategy
 * fixed at construction. Add appends to the key's list, creating it on first use, so a repeated
 * key gathers more conditions instead of replacing them. Eval runs the conditions for a key and
 * combines them. Eval_If_Present returns null when the key has no entry, where Eval would throw
 * from the indexer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    public class ConditionalDictionary<T> : Dictionary<T, List<Func<bool>>>
    {
        public enum EvaluationStrategy
        {
            OneOrMoreTrue = 0,
            OneOrMoreFalse = 1,
            AllTrue = 2,
            AllFalse = 3
        }

        private EvaluationStrategy Strategy;

        public ConditionalDictionary(EvaluationStrategy eval_strategy)
        {
            Strategy = eval_strategy;
        }

        public void Add(T obj, Func<bool> condition)
        {
            if (!ContainsKey(obj))
            {
                this[obj] = new List<Func<bool>>() { condition };
                return;
            }
            this[obj].Add(condition);
        }

        public bool Eval(T obj)
        {
            // An empty list gives true for AllTrue and AllFalse, and false for both OneOrMore
            // strategies. Contains stops at the first match, so later conditions may never run.
            // For example, with [false, true, c] under OneOrMoreTrue, c is never invoked.
            switch (Strategy)
            {
                case EvaluationStrategy.OneOrMoreTrue:
                    return this[obj].Select(cond => cond()).Contains(true);
                case EvaluationStrategy.OneOrMoreFalse:
                    return this[obj].Select(cond => cond()).Contains(false);
                case EvaluationStrategy.AllTrue:
                    return !this[obj].Select(cond => cond()).Contains(false);
                case EvaluationStrategy.AllFalse:
                    return !this[obj].Select(cond => cond()).Contains(true);
                default:
                    throw new Exception(String.Format("Unsupported evaluation strategy: {0}", Strategy));
            }
        }

        public bool? Eval_If_Present(T obj)
        {
            if (ContainsKey(obj))
                return Eval(obj);
            return null;
        }
    }
}
