/*
 * Takes snapshots of the delegates subscribed to events and delegate-typed members found by
 * reflection, pairs two snapshots member by member, and turns the differences into text. Static
 * caches of scanned assemblies and their static events are filled on demand by CacheLoadedEvents,
 * or as assemblies load once Attach has run, with every write made under cacheLock. An
 * EventSnapshot reads each event's same-named field, and the members of any given instances, and
 * groups invocation-list entries by target and method with a count. Compare pairs the members of
 * two snapshots into MemberComparison objects. SnapshotComparison filters those pairs and builds
 * HandlerReport lists of added, changed and removed handlers, which Report joins into one string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace A
{
    public static class 
EventSubscriptionTracker
    {
        public static System.Reflection.BindingFlags 
DeclaredFlags;

        public static System.Reflection.BindingFlags 
HierarchyFlags;


        #region Event Diff. Functions

        /// <summary>
        /// Events collected from scanned assemblies; stays null until CacheEvent creates it on the
        /// first add, so a default EventSnapshot taken before any event is cached reads null here.
        /// </summary>
        private static System.Collections.Generic.HashSet<System.Reflection.EventInfo> 
cachedEvents = null;
        private static System.Collections.Generic.HashSet<System.Reflection.EventInfo>
            Events_Cached
        { get { return cachedEvents; } set { cachedEvents = value; } }

        /// <summary>
        /// Assemblies already scanned, so each one is scanned at most once; created by
        /// EnsureAssemblyCache or CacheAssembly.
        /// </summary>
        private static System.Collections.Generic.HashSet<System.Reflection.Assembly>
            cachedAssemblies = null;
        private static System.Collections.Generic.HashSet<System.Reflection.Assembly>
            Assemblies_Cached
        { get { return cachedAssemblies; } set { cachedAssemblies = value; } }

        /// <summary>
        /// Pairs the members of two snapshots, static members by position first, then the remaining ones
        /// </summary>
        public static
          SnapshotComparison
          Compare(EventSnapshot before, EventSnapshot after)
        {
            var
              comparison = new SnapshotComparison { Pairs = new System.Collections.Generic.List<MemberComparison>() };
            // The result for a predicate that is true on non-static members is used as the length
            // of each snapshot's leading static block, and -1 is replaced by the full member count
            // just below.
            int
              staticBefore = YV.E<MemberSnapshot>(before.Members, member => !member.IsStatic);
            int
              staticAfter = YV.E<MemberSnapshot>(after.Members, member => !member.IsStatic);
            staticBefore = staticBefore != -1 ? staticBefore : before.Members.Length;
            staticAfter = staticAfter != -1 ? staticAfter : after.Members.Length;

            // Static members are paired by equal index, so after.Members must hold at least
            // staticBefore entries.
            for (int index = 0; index < staticBefore; index++)
            {
                var pair = new MemberComparison();
                pair.Before = before.Members[index];
                pair.After = after.Members[index];
                comparison.Pairs.Add(pair);
            }

            var
              instanceBefore = before.Members.Length - staticBefore;
            var
              instanceAfter = after.Members.Length - staticAfter;
            // Worked example: before has 3 static and 2 instance members (length 5), after has 4
            // static and 5 instance (length 9); then shared is 2 and larger is after, the loop at
            // 68 pairs after[3] with an empty before, the loop at 84 pairs before[3..4] with
            // after[4..5], and the loop at 91 gives after[6..8] empty partners.
            var
              shared = Math.Min(instanceBefore, instanceAfter);
            // On equal instance counts larger is after, and the last loop then starts at after's
            // length and does nothing.
            var
              larger = instanceBefore > instanceAfter ? before : after;
            var
              smaller = larger == before ? after : before;

            // Static members present only in after get an empty Before with the same member and
            // flag, so HasChanges reports all their handlers as added; when staticAfter is not
            // greater than staticBefore this loop does not run.
            for (int index = staticBefore; index < staticAfter; index++)
            {
                var pair = new MemberComparison();
                pair.Before = new MemberSnapshot
                {
                    Member = after.Members[index].Member,
                    Handlers = new System.Collections.Generic.Dictionary<string, HandlerEntry>(),
                    IsStatic = after.Members[index].IsStatic
                };
                pair.After = after.Members[index];
                comparison.Pairs.Add(pair);
            }

            // Members past each snapshot's static block are paired by their position after that
            // block.
            for (int offset = 0; offset < shared; offset++)
            {
                var pair = new MemberComparison();
                pair.Before = before.Members[staticBefore + offset];
                pair.After = after.Members[staticAfter + offset];
                comparison.Pairs.Add(pair);
            }

            // Instance members beyond the shared count exist on only one side; each is paired with
            // an empty copy on the other side.
            for (int index = (larger == before ? staticBefore : staticAfter) + shared; index < larger.Members.Length; index++)
            {
                var pair = new MemberComparison();
                // The placeholder keeps the real member and static flag, so GetName on either side
                // still works and the side holding handlers shows them as additions or removals.
                var empty = new MemberSnapshot
                {
                    Member = larger.Members[index].Member,
                    Handlers = new System.Collections.Generic.Dictionary<string, HandlerEntry>(),
                    IsStatic = larger.Members[index].IsStatic
                };
                var current = larger.Members[index];
                if (larger == before)
                {
                    pair.Before = current;
                    pair.After = empty;
                }
                else
                {
                    pair.Before = empty;
                    pair.After = current;
                }
                comparison.Pairs.Add(pair);
            }
            return comparison;
        }

        public static
          string
          Report(EventSnapshot snapshot)
        {
            // A null snapshot passes null entries with showEmpty true, so the null-entries branch
            // below is taken rather than the plain empty one.
            return Report(
              snapshot != null ? snapshot.ToReport() : null,
              snapshot != null ? snapshot.ToString() : null,
              true);
        }

        public static
          string
          Report(System.Collections.Generic.IEnumerable<HandlerReport> entries, string title, bool showEmpty = false)
        {
            string
              prologue = LN.H(9815);
            string
              styles = LN.H(9922);
            string
              tableHead = LN.H(10750);
            string
              epilogue = LN.H(11484);
            string
              caption = string.Format(LN.H(11535), title);

            // With showEmpty false, null and empty input give the same body; with it true, null
            // and empty get different bodies. The caption is only included when there are rows,
            // and entries is enumerated more than once, so a lazy sequence is evaluated again each
            // time.
            if ((entries == null || !entries.Any()) && !showEmpty)
            {
                return prologue + styles + tableHead + LN.H(11556) + epilogue;
            }
            if (entries == null)
            {
                return prologue + styles + tableHead + LN.H(11631) + epilogue;
            }
            if (!entries.Any())
            {
                return prologue + styles + tableHead + LN.H(11712) + epilogue;
            }

            string
              rows = string.Join("", entries.Select(entry => FormatEntry(entry)));
            return prologue + styles + caption + tableHead + rows + epilogue;
        }

        /// <summary>
        /// One distinct handler, its target text and method text, with how many times it appears in
        /// an invocation list; the constructor starts Count at 0 and AddHandlers raises it to 1 on
        /// creation.
        /// </summary>
        public class 
HandlerEntry
        {
            public string Target;
            public string Method;
            public int Count;
            public HandlerEntry(string target, string method) { this.Target = target; this.Method = method; Count = 0; }
        }

        /// <summary>
        /// The handlers found on one field, property or event, keyed by target text, a separator
        /// and method text.
        /// </summary>
        public class
MemberSnapshot
        {
            public System.Reflection.MemberInfo Member;
            public System.Collections.Generic.Dictionary<string, HandlerEntry> Handlers;
            public bool IsStatic = false;
            /// <summary>
            /// Static members are named from the type's FullName, instance members from Namespace
            /// and Name, so for a nested type the two forms differ, because Name leaves out the
            /// enclosing type.
            /// </summary>
            public string GetName()
            {
                var declaringType = Member.DeclaringType;
                if (IsStatic) { return declaringType.FullName + LN.H(3439) + Member.Name; }
                return declaringType.Namespace + LN.H(3439) + declaringType.Name + LN.H(3439) + Member.Name;
            }
        }

        public class
EventSnapshot
        {
            public MemberSnapshot[] Members;
            public System.DateTime Taken;
            public System.Collections.Generic.List<System.Reflection.EventInfo> Events;
            /// <summary>
            /// Uses the shared cache of static events from all loaded assemblies, filling it first;
            /// filter is applied to each handler's target text.
            /// </summary>
            public 
              EventSnapshot(System.Func<string, bool> filter = null, System.Collections.Generic.IEnumerable<object> instances = null)
            {
                EventSubscriptionTracker.CacheLoadedEvents();
                Events = Events_Cached.ToList();
                Initialize(filter, instances);
            }
            public
              EventSnapshot(System.Reflection.Assembly assembly, System.Collections.Generic.IEnumerable<object> instances = null)
            {
                Events =
                    YV.XX<System.Reflection.EventInfo, string>(GetEvents(assembly), eventInfo => eventInfo.Name).ToList();
                Initialize(null, instances);
            }
            public
              EventSnapshot(System.Type type, System.Collections.Generic.IEnumerable<object> instances = null)
            {
                Events =
                    YV.XX<System.Reflection.EventInfo, string>(GetEvents(type), eventInfo => eventInfo.Name).ToList();
                Initialize(null, instances);
            }
            /// <summary>
            /// Taken records local time, which ToString returns and Report uses as the title;
            /// Members is built from Collect and then passed through YV.XX keyed on each snapshot's
            /// member.
            /// </summary>
            private
            void
              Initialize(System.Func<string, bool> filter = null, System.Collections.Generic.IEnumerable<object> instances = null)
            {
                Events = Events.ToList();
                this.Taken = System.DateTime.Now;
                this.Members = Collect(filter, instances).ToArray();
                this.Members = YV.XX<MemberSnapshot, System.Reflection.MemberInfo>(this.Members, snapshot => snapshot.Member).ToArray();
            }
            /// <summary>
            /// Lazily yields one snapshot per event in Events, each marked static, then one per
            /// member of each non-null instance that was not already seen as an event's field.
            /// </summary>
            private
            System.Collections.Generic.IEnumerable<MemberSnapshot>
              Collect(System.Func<string, bool> filter = null, System.Collections.Generic.IEnumerable<object> instances = null)
            {
                var
                  seenFields = new System.Collections.Generic.HashSet<System.Reflection.MemberInfo>();

                foreach (
                  var eventInfo
                  in
                  Events)
                {
                    var
                      snapshot = new MemberSnapshot
                      {
                          Handlers = new System.Collections.Generic.Dictionary<string, HandlerEntry>(),
                          IsStatic = true
                      };
                    // Every flag bit is set, so the lookup finds a field of the event's name
                    // whatever its visibility; for a field-like event that field holds the
                    // subscribed delegate.
                    var
                      field = eventInfo.DeclaringType.GetField(eventInfo.Name, ~System.Reflection.BindingFlags.Default);
                    // Recording the field keeps the instance pass from snapshotting the same field
                    // a second time.
                    if (field != null) { seenFields.Add(field); }

                    System.Delegate
                      handlers = null;
                    // Reading with a null target fails for an instance field; the exception is
                    // swallowed, and the event then yields a snapshot with no handlers.
                    try
                    {
                        handlers = (field == null ? null : field.GetValue(null)) as System.Delegate;
                    }
                    catch (Exception) { }
                    // Member stays null when no field of that name exists, and the snapshot is
                    // still yielded.
                    snapshot.Member = field;
                    if (handlers != null) { snapshot = AddHandlers(snapshot, handlers, filter); }
                    yield return snapshot;
                }

                if (instances == null) { yield break; }
                // Null entries in instances are skipped rather than read.
                foreach (var instance in instances.Where(item => item != null))
                {
                    var
                      members = ZG.Q(instance, null)
                        .Where(member => member != null && !seenFields.Contains(member));
                    foreach (var member in members)
                    {
                        System.Delegate
                          handlers = null;
                        bool
                          isStatic = false;
                        // A cast of a non-delegate value throws, and the catch leaves handlers
                        // null, so such a member yields an empty snapshot.
                        try
                        {
                            switch (member.MemberType)
                            {
                            case System.Reflection.MemberTypes.Field:
                                var fieldInfo = (System.Reflection.FieldInfo)member;
                                handlers = (System.Delegate)fieldInfo.GetValue(instance);
                                isStatic = fieldInfo.IsStatic;
                                break;
                            case System.Reflection.MemberTypes.Property:
                                var propertyInfo = (System.Reflection.PropertyInfo)member;
                                handlers =
                                    (System.Delegate)propertyInfo.GetValue(instance, null);
                                // GetGetMethod without arguments returns only a public getter; if
                                // this throws, the handlers read just above are kept and isStatic
                                // stays false.
                                isStatic = propertyInfo.GetGetMethod().IsStatic;
                                break;
                            case System.Reflection.MemberTypes.Event:
                                var eventInfo = (System.Reflection.EventInfo)member;
                                var
                                  backingField =
                                    eventInfo.DeclaringType.GetField(eventInfo.Name, ~System.Reflection.BindingFlags.Default);

                                // For event members, only a static field of the event's name is
                                // read.
                                if (backingField != null && backingField.IsStatic)
                                {
                                    var value = backingField.GetValue(instance);
                                    handlers = (System.Delegate)value;
                                }
                                break;
                            }
                        }
                        catch (Exception) { }

                        var snapshot = new MemberSnapshot
                        {
                            Handlers = new System.Collections.Generic.Dictionary<string, HandlerEntry>(),
                            IsStatic = isStatic
                        };
                        snapshot.Member = member;
                        if (handlers != null) { snapshot = AddHandlers(snapshot, handlers, filter); }
                        yield return snapshot;
                    }
                }
            }

            /// <summary>
            /// Walks the invocation list and adds or counts one entry per distinct target and
            /// method; for example, a handler added twice to one event ends as a single entry with
            /// Count 2.
            /// </summary>
            private
            MemberSnapshot
              AddHandlers(MemberSnapshot snapshot, System.Delegate handlers, System.Func<string, bool> filter = null)
            {
                foreach (var handler in handlers.GetInvocationList())
                {
                    var
                      target = LN.H(12219);

                    // A static handler has no Target, so its target text keeps the default string.
                    if (handler.Target != null) { target = handler.Target.ToString(); }
                    // A filter that returns true excludes the handler, so filter works as an
                    // exclusion test on target text.
                    if (filter != null) { if (filter(target)) { continue; } }

                    var
                      method = handler.Method.ToString();
                    var
                      signatureString = target + LN.H(5004) + method;
                    if (snapshot.Handlers.ContainsKey(signatureString))
                    {
                        snapshot.Handlers[signatureString].Count++;
                    }
                    else
                    {
                        // Owner information is appended only when an entry is first created, and
                        // the key was built before that, so later duplicates still find the entry.
                        var
                          owner = ZG.RX(handler);
                        if (owner != null) { target = target + LN.H(12236) + owner.GetType().ToString(); }
                        var
                          entry = new HandlerEntry(target, method) { Count = 0 };
                        entry.Count++;
                        snapshot.Handlers.Add(signatureString, entry);
                    }
                }
                return snapshot;
            }

            /// <summary>
            /// Builds one HandlerReport per member with at least one handler; the target, method
            /// and count lists are parallel and follow the dictionary's order.
            /// </summary>
            public
            System.Collections.Generic.List<HandlerReport>
              ToReport()
            {
                var
                  reports = new System.Collections.Generic.List<HandlerReport>();
                if (Members == null) { return reports; }
                foreach (var member in Members.Where(snapshot => snapshot.Handlers.Count > 0))
                {
                    var
                      targets = member.Handlers.Select(pair => pair.Value.Target);
                    var
                      methods = member.Handlers.Select(pair => pair.Value.Method);
                    var
                      counts = member.Handlers.Select(pair => pair.Value.Count);
                    var
                      name = member.GetName();
                    var
                      isStatic = member.IsStatic;

                    var
                      report = new HandlerReport(name, targets.ToList(), methods.ToList(), counts.ToList(), isStatic);

                    reports.Add(report);
                }
                return reports;
            }

            public override
              string
              ToString() { return Taken.ToString(); }
        }

        public class
MemberComparison
        {
            public MemberSnapshot Before, After;
            public
              MemberComparison()
            {
            }
            /// <summary>
            /// With checkAdded true, any key in After that is missing from Before returns true and
            /// counts are ignored. With it false, only shared keys count: increasesOnly needs a
            /// higher After count, otherwise any difference does. Example: Before {k:3}, After
            /// {k:1} gives false for (false, true) and true for (false, false).
            /// </summary>
            public
              bool
              HasChanges(bool checkAdded = true, bool increasesOnly = false)
            {
                foreach (var handler in this.After.Handlers)
                {
                    if (this.Before.Handlers.ContainsKey(handler.Key))
                    {
                        if (checkAdded == false)
                        {
                            if (increasesOnly && this.After.Handlers[handler.Key].Count > this.Before.Handlers[handler.Key].Count) { return true; }
                            else if(!increasesOnly && this.After.Handlers[handler.Key].Count != this.Before.Handlers[handler.Key].Count) { return true; }
                            else { continue; }
                        }
                        else { continue; }
                    }
                    else if (this.Before.Handlers.ContainsKey(handler.Key) == false && checkAdded == true)
                    {
                        return true;
                    }
                }
                return false;
            }
            /// <summary>
            /// True when some handler key in Before is missing from After.
            /// </summary>
            public
              bool
              HasRemovals()
            {
                foreach (var handler in this.Before.Handlers)
                {
                    if (this.After.Handlers.ContainsKey(handler.Key) == false)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Holds the pairs made by Compare and builds HandlerReport lists from them.
        /// </summary>
        public class
SnapshotComparison
        {
            public System.Collections.Generic.List<MemberComparison> Pairs;
            public
              SnapshotComparison()
            {
            }
            public
              System.Collections.Generic.IEnumerable<MemberComparison>
              WithChanges(bool checkAdded = true, bool increasesOnly = false)
            {
                return this.Pairs.Where((pair) => pair.HasChanges(checkAdded, increasesOnly));
            }
            public
              System.Collections.Generic.IEnumerable<MemberComparison>
              WithRemovals()
            {
                return this.Pairs.Where((pair) => pair.HasRemovals());
            }
            public
              System.Collections.Generic.List<HandlerReport>
              GetChangesAndRemovals(bool increasesOnly = false)
            {
                // Joins pairs with changed counts on shared keys (added keys are not counted,
                // since checkAdded is false) and pairs with removals, then passes them through
                // YV.XX keyed on After's member.
                var
                  pairs =
                    YV.XX<MemberComparison, System.Reflection.MemberInfo>(
                      WithChanges(false, increasesOnly).Concat(WithRemovals()),
                      pair => pair.After.Member
                    ).ToArray();
                var
                  reports = new System.Collections.Generic.List<HandlerReport>();
                foreach (var
                  pair
                  in
                  pairs)
                {

                    var
                      common =
                        pair.After.Handlers.Keys
                        .Where(
                          key => pair.Before.Handlers.ContainsKey(key)
                        );

                    var
                      removed =
                        pair.Before.Handlers.Keys
                        .Except(pair.After.Handlers.Keys);

                    // The four sequences filter the shared keys by the same condition, so they
                    // stay aligned index by index with each other.
                    var
                      targets =
                        common
                        .Where(
                          key=>pair.After.Handlers[key].Count != pair.Before.Handlers[key].Count
                        )
                        .Select(
                          key=>pair.After.Handlers[key].Target
                        );
                    var
                      methods =
                        common
                        .Where(
                          key=>pair.After.Handlers[key].Count != pair.Before.Handlers[key].Count
                        )
                        .Select(
                          key=>pair.After.Handlers[key].Method
                        );
                    var
                      deltas =
                        common
                        .Where(
                          key=>pair.After.Handlers[key].Count != pair.Before.Handlers[key].Count
                        )
                        .Select(
                          key=>pair.After.Handlers[key].Count - pair.Before.Handlers[key].Count
                        );
                    // Worked example: Before {a:2, b:1} and After {a:3} give a row for a with
                    // count 3 and delta 1, then a row for b with count 0 and delta -1.
                    var
                      counts =
                        common
                        .Where(
                          key=>pair.After.Handlers[key].Count != pair.Before.Handlers[key].Count
                        )
                        .Select(key=> pair.After.Handlers[key].Count);

                    var
                      removedTargets =
                        removed
                        .Select(
                          key => pair.Before.Handlers[key].Target
                        );
                    var
                      removedMethods =
                        removed
                        .Select(
                          key => pair.Before.Handlers[key].Method
                        );
                    var
                      removedDeltas =
                        removed
                        .Select(
                          key => pair.Before.Handlers[key].Count * -1
                        );

                    // Removed handlers report a count of 0, one zero for each removed key.
                    var
                      removedCounts =
                        new System.Collections.Generic.List<int>(new int[removedDeltas.Count()]);

                    targets = targets.Concat(removedTargets);
                    methods = methods.Concat(removedMethods);
                    counts = counts.Concat(removedCounts);
                    deltas = deltas.Concat(removedDeltas);

                    // The name comes from Before, which on placeholder pairs copies the real
                    // member.
                    var
                      report =
                        new HandlerReport(
                          pair.Before.GetName(),
                          targets.ToList(),
                          methods.ToList(),
                          counts.ToList(),
                          deltas.ToList(),
                          pair.Before.IsStatic
                        );
                    reports.Add(report);
                }
                return reports;
            }

            /// <summary>
            /// WithChanges with defaults selects pairs with at least one new key; only keys new in
            /// After are reported, with their After counts. No delta list is set, so FormatEntry
            /// shows delta 0.
            /// </summary>
            public
              System.Collections.Generic.List<HandlerReport>
              GetAdditions()
            {
                var
                  pairs = WithChanges().ToArray();
                var
                  reports = new System.Collections.Generic.List<HandlerReport>();
                foreach (var pair in pairs)
                {
                    var
                      added =
                        pair.After.Handlers.Keys.Except(pair.Before.Handlers.Keys);
                    var
                      targets =
                        added
                        .Select(key => pair.After.Handlers[key].Target);
                    var
                      methods = added
                        .Select(key => pair.After.Handlers[key].Method);
                    var
                      counts = added
                        .Select(key => pair.After.Handlers[key].Count);

                    var
                      report =
                        new HandlerReport(
                          pair.Before.GetName(),
                          targets.ToList(),
                          methods.ToList(),
                          counts.ToList(),
                          pair.Before.IsStatic
                        );

                    reports.Add(report);
                }
                return reports;
            }

            /// <summary>
            /// Changes and removals come first, then additions; a pair with both kinds appears
            /// twice, with different handler lists.
            /// </summary>
            public
              System.Collections.Generic.List<HandlerReport>
              GetAll()
            {
                var
                  changes = GetChangesAndRemovals(false);
                var
                  additions = GetAdditions();

                return changes.Concat(additions).ToList();
            }
        }

        /// <summary>
        /// Parallel lists: index i of Additional_Targets, Additional_Methods, Count and, when set,
        /// Count_Deltas describes one handler, and FormatEntry relies on their lengths matching.
        /// </summary>
        public 
        class 
          HandlerReport
        {
            private System.String name;
            private System.Collections.Generic.List<System.String> targets;
            private System.Collections.Generic.List<System.String> methods;
            private System.Collections.Generic.List<System.Int32>  countDeltas;
            private System.Collections.Generic.List<System.Int32>  counts;
            public  bool IsStatic;
            public HandlerReport(System.String eventName, System.Collections.Generic.List<System.String> targets, System.Collections.Generic.List<System.String> methods, System.Collections.Generic.List<System.Int32> counts, System.Boolean isStatic)
            {
                Event = eventName; Additional_Targets = targets; Additional_Methods = methods; Count = counts;
                IsStatic = isStatic;
            }
            public HandlerReport(System.String eventName, System.Collections.Generic.List<System.String> targets, System.Collections.Generic.List<System.String> methods, System.Collections.Generic.List<System.Int32> counts, System.Collections.Generic.List<System.Int32> countDeltas, System.Boolean isStatic)
            {
                Event = eventName; Additional_Targets = targets; Additional_Methods = methods; Count = counts; Count_Deltas = countDeltas;
                this.IsStatic = isStatic;
            }
            public HandlerReport() { }
            public
              System.String
              Event
                { get { return name; } set { name = value; } }
            public
              System.Collections.Generic.List<System.String>
              Additional_Targets
                { get { return targets; } set { targets = value; } }
            public
              System.Collections.Generic.List<System.String>
              Additional_Methods
                { get { return methods; } set { methods = value; } }
            public
              System.Collections.Generic.List<int>
              Count_Deltas
                { get { return countDeltas; } set { countDeltas = value; } }
            public
              System.Collections.Generic.List<System.Int32>
              Count
                { get { return counts; } set { counts = value; } }
        };

        /// <summary>
        /// Guards the creation of the two caches and every add to them.
        /// </summary>
        private static readonly
          object
          cacheLock = new object();

        public static
          void
          Attach()
        {
            // The assembly cache is created before subscribing, so OnAssemblyLoad's Contains call
            // does not meet a null set.
            EnsureAssemblyCache();
            AppDomain.CurrentDomain.AssemblyLoad +=
                new AssemblyLoadEventHandler(OnAssemblyLoad);
        }

        public static
          void
          Detach()
        {
            // Removing a new delegate for the same static method works, because delegates compare
            // equal by method and target.
            AppDomain.CurrentDomain.AssemblyLoad -=
                new AssemblyLoadEventHandler(OnAssemblyLoad);
        }

        /// <summary>
        /// Writes one block per report: a header with the encoded event name, then one row per
        /// target index.
        /// </summary>
        private static
          string
          FormatEntry(HandlerReport entry)
        {

            var
              builder = new System.Text.StringBuilder();

            builder.AppendFormat(LN.H(11791), Encode(entry.Event));

            for (int index = 0; index < entry.Additional_Targets.Count; index++)
            {
                int
                  delta = 0;
                // Count_Deltas is null for reports built without deltas, and those rows show 0.
                if (entry.Count_Deltas != null)
                {
                    delta = entry.Count_Deltas[index];
                }
                
                // The static or instance mark comes from the report, so it is the same on every
                // row.
                char kind = (entry.IsStatic ? 'S' : 'I' );

                builder.AppendFormat(LN.H(11912),
                  Encode(entry.Additional_Targets[index]),
                  Encode(entry.Additional_Methods[index]),
                  entry.Count[index],
                  delta,
                  kind
                );
            }

            builder.Append(LN.H(12142));
            return builder.ToString();
        }

        private static
        string
            Encode(String text) { return NJ.T(text); }

        /// <summary>
        /// Caches a newly loaded assembly and its static events
        /// </summary>
        private static
          void
          OnAssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            var
              assembly = args.LoadedAssembly;
            // An assembly already cached is skipped, so repeated load notifications, or a second
            // Attach, do not scan it again.
            if (Assemblies_Cached.Contains(assembly)) { return; }
            // The assembly is marked cached before its types are read, so a scan that fails part
            // way is not retried.
            CacheAssembly(assembly);
            // A GetTypes failure here keeps the types that did load, so their events are still
            // cached.
            System.Type[] loadedTypes;
            try { loadedTypes = args.LoadedAssembly.GetTypes(); }
            catch (System.Reflection.ReflectionTypeLoadException ex) { loadedTypes = ex.Types.Where(item => item != null).ToArray(); }
            foreach (var type in loadedTypes)
            {
                // Public and non-public static events, with FlattenHierarchy also returning
                // inherited public and protected static ones.
                foreach (var eventInfo in type.GetEvents(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.FlattenHierarchy))
                {
                    CacheEvent(eventInfo);
                }
            }
        }

        /// <summary>
        /// Caches the static events of every loaded assembly that is not cached yet
        /// </summary>
        private static
          void
          CacheLoadedEvents()
        {

            var
              assemblies =
                AppDomain.CurrentDomain.GetAssemblies();
            // The set must exist before the filter below reads it.
            EnsureAssemblyCache();

            foreach (var candidate in assemblies.Where(item => Assemblies_Cached.Contains(item) == false))
            {
                var
                  assembly = candidate;
                CacheAssembly(assembly);

                var
                  types = new System.Collections.Generic.List<System.Type>();
                // A GetTypes failure here drops all of that assembly's types, and since the
                // assembly is already cached it is not scanned again.
                try
                {
                    types = assembly.GetTypes().ToList();
                }
                catch (Exception){}

                foreach (var type in types)
                {
                    foreach (
                        var
                          eventInfo
                          in
                            type.GetEvents(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.FlattenHierarchy)
                      )
                    {
                        CacheEvent(eventInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the set on the first add; the HashSet drops an event that is reached through
        /// more than one type.
        /// </summary>
        private static
          void
          CacheEvent(System.Reflection.EventInfo eventInfo)
        {
            lock (cacheLock)
            {
                if (Events_Cached == null)
                    { Events_Cached = new System.Collections.Generic.HashSet<System.Reflection.EventInfo>(); }
                Events_Cached.Add(eventInfo);
            }
        }

        private static
          void
          CacheAssembly(System.Reflection.Assembly assembly)
        {
            lock (cacheLock)
            {
                if (Assemblies_Cached == null)
                    { Assemblies_Cached = new System.Collections.Generic.HashSet<System.Reflection.Assembly>(); }
                Assemblies_Cached.Add(assembly);
            }
        }

        private static
          void
          EnsureAssemblyCache()
        {
            lock (cacheLock)
            {
                if (Assemblies_Cached == null)
                {
                    Assemblies_Cached = new System.Collections.Generic.HashSet<System.Reflection.Assembly>();
                }
            }
        }


        /// <summary>
        /// Every flag bit is set, so both static and instance, public and non-public events are
        /// requested.
        /// </summary>
        private static
          System.Collections.Generic.IEnumerable<System.Reflection.EventInfo>
          GetEvents(System.Type type) { return type.GetEvents(~System.Reflection.BindingFlags.Default); }

        /// <summary>
        /// Yields the events of the types in the given assembly
        /// </summary>
        private static
          System.Collections.Generic.IEnumerable<System.Reflection.EventInfo>
            GetEvents(System.Reflection.Assembly assembly)
        {
            // Each type is resolved again by its full name joined with its assembly name, and a
            // type that does not resolve is skipped. Enumeration is lazy, so any exception from
            // GetTypes surfaces when the caller's ToList runs.
            foreach (var typeInfo in assembly.GetTypes().Select(type => type))
            {
                var
                  resolved =
                    System.Type.GetType(
                      typeInfo.FullName + LN.H(12245) + typeInfo.Assembly.GetName().Name
                    );
                if (resolved == null) { continue; }
                
                var
                  events = resolved.GetEvents(~System.Reflection.BindingFlags.Default);
                foreach (var
                  eventInfo
                  in
                  events)
                {
                    yield return eventInfo;
                }
            }
        }

        #endregion
    }
}
