/*
 * Records which delegates are attached to events and delegate-holding members at one moment,
 * compares two such records, and renders the results as HTML. A Snapshot takes its events from a
 * process-wide cache of static events (filled by scanning loaded assemblies or by the AssemblyLoad
 * watcher), or from one assembly or type. It reads each delegate's invocation list into per-member
 * handler counts, and can also read members obtained from supplied instances. Compare pairs the
 * members of two snapshots into a SnapshotDelta, whose reports list handlers whose counts changed,
 * that were removed or that were added. The event and assembly caches are static, shared by every
 * snapshot and guarded by one lock.
 */
using Com.ValmeRix.Timing;
using Free;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace A
{
    public static class EventSubscriptionTracker
    {
        #region Declarations
        /// <summary>
        /// One distinct subscriber of a member: the target text, the method signature text and how
        /// many times that pair occurs in the invocation list.
        /// </summary>
        public class HandlerCount
        {
            /// <summary>
            /// Holds a fixed placeholder for static handler methods. It may also carry a runtime
            /// type name appended after the dictionary key was built.
            /// </summary>
            public string Target;
            public string Method;
            /// <summary>
            /// Starts at 0 and is raised to 1 by AddHandlers as soon as the entry is stored, so a
            /// stored entry never reads 0.
            /// </summary>
            public int Count;

            public HandlerCount(string target, string method)
            {
                this.Target = target;
                this.Method = method;
                this.Count = 0;
            }
        }

        /// <summary>
        /// Handler counts for one field, property or event, plus whether it was treated as static.
        /// Compare uses that flag to split the static range from the instance range.
        /// </summary>
        public class MemberHandlers
        {
            public MemberInfo Member;
            /// <summary>
            /// Keyed by target text plus separator plus method text. A handler subscribed twice
            /// therefore gives one entry with Count 2, not two entries.
            /// </summary>
            public Dictionary<string, HandlerCount> Handlers;
            public bool IsStatic;

            public MemberHandlers()
            {
            }

            /// <summary>
            /// Instance members are named with the namespace and short type name, static members
            /// with the full type name. Both forms add the member name after the same separator.
            /// </summary>
            public string GetDisplayName()
            {
                Type memberType = Member.DeclaringType;
                if (!IsStatic)
                    return memberType.Namespace + IIL.ZZ(3439) + memberType.Name + IIL.ZZ(3439) + Member.Name;
                else
                    return memberType.FullName + IIL.ZZ(3439) + Member.Name;
            }
        }

        /// <summary>
        /// Built once in a constructor; Members and Timestamp are not refreshed afterwards, so a
        /// new Snapshot is needed for each point in time.
        /// </summary>
        public class Snapshot
        {
            public MemberHandlers[] Members;
            public DateTime Timestamp;
            public List<EventInfo> Events;

            /// <summary>
            /// The scan must run before the copy, so that assemblies loaded since the last scan add
            /// their static events to the shared cache first.
            /// </summary>
            public Snapshot(Func<string, bool> excludeTarget = null, IEnumerable<object> instances = null)
            {
                ScanLoadedAssemblies();
                Events = Events_Cached.ToList();
                Build(excludeTarget, instances);
            }

            /// <summary>
            /// Uses only the events of this assembly and skips the shared cache entirely.
            /// </summary>
            public Snapshot(Assembly assembly, IEnumerable<object> instances = null)
            {
                Events = QGL.QZ(EventSubscriptionTracker.GetEvents(assembly), (EventInfo eventInfo) => eventInfo.Name).ToList();
                Build(null, instances);
            }

            /// <summary>
            /// Takes instance as well as static events of the type, since GetEvents(Type) asks for
            /// every binding flag.
            /// </summary>
            public Snapshot(Type type, IEnumerable<object> instances = null)
            {
                Events = QGL.QZ(EventSubscriptionTracker.GetEvents(type), (EventInfo eventInfo) => eventInfo.Name).ToList();
                this.Build(null, instances);
            }

            /// <summary>
            /// Timestamp is taken before any delegate is read, so it marks the start of collection.
            /// </summary>
            void Build(Func<string, bool> excludeTarget = null, IEnumerable<object> instances = null)
            {
                Events = Events.ToList();
                this.Timestamp = DateTime.Now;
                this.Members = CollectMembers(excludeTarget, instances).ToArray();
                this.Members = QGL.QZ(this.Members, (MemberHandlers holder) => holder.Member).ToArray();
            }

            /// <summary>
            /// Yields static event entries first, then entries for members of each non-null
            /// instance. Members without a readable delegate still yield an entry with an empty
            /// dictionary.
            /// </summary>
            IEnumerable<MemberHandlers> CollectMembers(Func<string, bool> excludeTarget = null, IEnumerable<object> instances = null)
            {
                // Backing fields already read as static events are recorded here, so the instance
                // pass does not report the same field twice.
                HashSet<MemberInfo> field_Infos_Done = new HashSet<MemberInfo>();

                foreach (EventInfo eventInfo in Events)
                {
                    MemberHandlers methodHolder = new MemberHandlers();
                    methodHolder.Handlers = new Dictionary<string, HandlerCount>();
                    // Every entry from the event list is marked static, whether or not the event
                    // itself is static.
                    methodHolder.IsStatic = true;

                    Type declaringType = eventInfo.DeclaringType;
                    string eventName = eventInfo.Name;
                    // The delegate is looked up in a field with the same name as the event. Events
                    // without such a field leave field_Info null.
                    FieldInfo field = declaringType.GetField(eventName, AllFlags);
                    FieldInfo field_Info = field;

                    if (field_Info != null)
                        field_Infos_Done.Add(field_Info);

                    Delegate dele = null;

                    // GetValue(null) throws for an instance field; the exception is swallowed and
                    // the entry gets no handlers.
                    try { dele = field_Info?.GetValue(null) as Delegate; } catch (Exception) { }

                    // May be null when no matching field exists. Such an entry has no handlers, so
                    // the snapshot's GetReport filter skips it.
                    methodHolder.Member = field_Info;

                    if (dele != null)
                        methodHolder = AddHandlers(methodHolder, dele, excludeTarget);

                    yield return methodHolder;
                }

                if (instances != null)
                {
                    foreach (object obj in instances.Where((object instance) => instance != null))
                    {
                        IEnumerable<MemberInfo> members = HRL.AZ(obj, null);
                        // Null members and fields already covered by the event pass are skipped.
                        foreach (MemberInfo memberInfo in members.Where((MemberInfo candidate) => candidate != null && !field_Infos_Done.Contains(candidate)))
                        {
                            Delegate dele = null;
                            bool isStatic = false;
                            MemberHandlers methodHolder;

                            // Any exception in the branches is swallowed, and dele and isStatic
                            // keep whatever they held at that point. For a field, a failed cast
                            // leaves dele null.
                            try
                            {
                                MemberTypes memberType = memberInfo.MemberType;

                                if (memberType == MemberTypes.Field)
                                {
                                    FieldInfo fieldInfo = (FieldInfo)memberInfo;
                                    dele = (Delegate)fieldInfo.GetValue(obj);
                                    isStatic = fieldInfo.IsStatic;
                                }
                                else if (memberType == MemberTypes.Property)
                                {
                                    PropertyInfo propertyInfo = (PropertyInfo)memberInfo;
                                    dele = (Delegate)propertyInfo.GetValue(obj, null);
                                    // Static-ness of a property is taken from its getter; the
                                    // delegate has already been read by then.
                                    bool isStatic_Func = propertyInfo.GetGetMethod().IsStatic;
                                    isStatic = isStatic_Func;
                                }
                                else if (memberType == MemberTypes.Event)
                                {
                                    EventInfo eventInfo = (EventInfo)memberInfo;
                                    Type declaringType = eventInfo.DeclaringType;
                                    string eventName = eventInfo.Name;
                                    FieldInfo field = declaringType.GetField(eventName, AllFlags);
                                    FieldInfo event_Info = field;

                                    // Only a static field with the event's name is read here;
                                    // other events of the instance leave dele null.
                                    if (event_Info != null && event_Info.IsStatic)
                                        dele = (Delegate)event_Info.GetValue(obj);
                                }
                            }
                            catch (Exception) { }

                            // The entry is yielded whether or not a delegate was found.
                            methodHolder = new MemberHandlers();
                            methodHolder.Handlers = new Dictionary<string, HandlerCount>();
                            methodHolder.IsStatic = isStatic;

                            methodHolder.Member = memberInfo;

                            if (dele != null)
                                methodHolder = AddHandlers(methodHolder, dele, excludeTarget);

                            yield return methodHolder;
                        }
                    }
                }
            }

            /// <summary>
            /// Adds each invocation-list element to the holder's dictionary and returns the same
            /// holder, so the caller's reassignment keeps the same object.
            /// </summary>
            MemberHandlers AddHandlers(MemberHandlers holder, Delegate handlers, Func<string, bool> excludeTarget = null)
            {
                foreach (Delegate d in handlers.GetInvocationList())
                {
                    // Static methods have no Target, so they all share this placeholder text.
                    string inst = IIL.ZZ(12152);

                    if (d.Target != null)
                        inst = d.Target.ToString();

                    // The filter sees the plain target text before any type suffix is appended;
                    // returning true drops that handler.
                    if (excludeTarget == null || !excludeTarget(inst))
                    {
                        string method = d.Method.ToString();
                        // Target text comes from ToString, so distinct instances with the same
                        // ToString share a key and are counted together.
                        string nameHash = inst + IIL.ZZ(5004) + method;

                        // Repeat subscriptions only raise Count; the stored target text keeps the
                        // form it had on first sight.
                        if (holder.Handlers.ContainsKey(nameHash)) holder.Handlers[nameHash].Count++;
                        else
                        {
                            object target = HRL.IA(d);

                            // The suffix goes only into the stored Target, never into the key, so
                            // keys stay comparable between snapshots.
                            if (target != null)
                                inst = inst + IIL.ZZ(12169) + target.GetType().ToString();

                            var methodCount = new HandlerCount(inst, method);
                            methodCount.Count++;
                            holder.Handlers.Add(nameHash, methodCount);
                        }
                    }
                }
                return holder;
            }

            /// <summary>
            /// One entry per member with at least one handler. Its three lists come from the same
            /// dictionary enumeration, so index i in each describes the same handler.
            /// </summary>
            public List<ReportEntry> GetReport()
            {
                List<ReportEntry> report = new List<ReportEntry>();

                if (Members == null)
                    return report;

                foreach (MemberHandlers member in Members.Where((MemberHandlers holder) => holder.Handlers.Count > 0))
                {
                    var targets = member.Handlers.Select((KeyValuePair<string, HandlerCount> pair) => pair.Value.Target);
                    var additionalMethods = member.Handlers.Select((KeyValuePair<string, HandlerCount> pair) => pair.Value.Method);
                    var counts = member.Handlers.Select((KeyValuePair<string, HandlerCount> pair) => pair.Value.Count);

                    string name = member.GetDisplayName();
                    bool isStatic = member.IsStatic;

                    report.Add(new ReportEntry(name, targets.ToList(), additionalMethods.ToList(), counts.ToList(), isStatic));
                }

                return report;
            }

            /// <summary>
            /// Used by ToHtml as the page title.
            /// </summary>
            public override string ToString()
            {
                return Timestamp.ToString();
            }
        }

        /// <summary>
        /// Pairs one member as it was in the earlier snapshot with the same position in the later
        /// one. Either side may be an empty placeholder made by Compare.
        /// </summary>
        public class MemberComparison
        {
            public MemberHandlers Before;
            public MemberHandlers After;

            public MemberComparison()
            {
            }

            /// <summary>
            /// With addedOnly true, a key found only in After counts. With addedOnly false, only
            /// keys in both sides are checked, and new keys are ignored. Example: Before {a:1},
            /// After {a:2, b:1}. (true,false) is true because of b; (false,true) is true because 2
            /// &gt; 1; (false,false) is true because 2 != 1.
            /// </summary>
            public bool HasChanged(bool addedOnly = true, bool increasedOnly = false)
            {
                foreach (var kvp in After.Handlers)
                {
                    if (Before.Handlers.ContainsKey(kvp.Key) && !addedOnly)
                    {
                        if (increasedOnly)
                        {
                            if (After.Handlers[kvp.Key].Count > Before.Handlers[kvp.Key].Count)
                                return true;
                        }

                        if (!increasedOnly && After.Handlers[kvp.Key].Count != Before.Handlers[kvp.Key].Count)
                            return true;
                    }
                    else if (!Before.Handlers.ContainsKey(kvp.Key) && addedOnly)
                        return true;
                }
                return false;
            }

            /// <summary>
            /// True when a key in Before is missing from After. A handler whose count falls but
            /// stays above zero is not a removal.
            /// </summary>
            public bool HasRemovedHandlers()
            {
                foreach (var kvp in Before.Handlers)
                    if (!After.Handlers.ContainsKey(kvp.Key))
                        return true;
                return false;
            }
        }

        /// <summary>
        /// Holds the pairs built by Compare, in Compare's order.
        /// </summary>
        public class SnapshotDelta
        {
            public List<MemberComparison> Comparisons;

            public SnapshotDelta()
            {
            }

            /// <summary>
            /// Lazy; HasChanged runs again each time the result is enumerated.
            /// </summary>
            public IEnumerable<MemberComparison> GetChanged(bool addedOnly = true, bool increasedOnly = false)
            {
                return Comparisons.Where((MemberComparison comparison) => comparison.HasChanged(addedOnly, increasedOnly));
            }

            public IEnumerable<MemberComparison> GetWithRemovedHandlers()
            {
                return Comparisons.Where((MemberComparison comparison) => comparison.HasRemovedHandlers());
            }

            /// <summary>
            /// Reports changed counts and removed handlers, but not new keys, which GetAddedReport
            /// covers. Example: Before {a:1, b:3}, After {a:4} gives a with count 4 and delta 3,
            /// then b with count 0 and delta -3.
            /// </summary>
            public List<ReportEntry> GetChangedReport(bool increasedOnly = false)
            {
                // A comparison that both changed and lost handlers appears in both parts of this
                // sequence.
                var increasedMembers = GetChanged(false, increasedOnly).Concat(GetWithRemovedHandlers());

                var increasedMembers2 = QGL.QZ(increasedMembers, (MemberComparison comparison) => comparison.After.Member).ToArray();

                List<ReportEntry> report = new List<ReportEntry>();
                foreach (var member in increasedMembers2)
                {
                    // Keys present on both sides; only those whose counts differ become rows.
                    var CommonNames = member.After.Handlers.Keys.Where(member.Before.Handlers.ContainsKey);

                    var MyExclusiveNames = member.Before.Handlers.Keys.Except(member.After.Handlers.Keys);

                    // The four queries repeat the same filter over the same keys, so their outputs
                    // stay aligned index by index.
                    var targets = CommonNames.Where((string key) => member.After.Handlers[key].Count != member.Before.Handlers[key].Count).Select((string key) => member.After.Handlers[key].Target);
                    var additionalMethods = CommonNames.Where((string key) => member.After.Handlers[key].Count != member.Before.Handlers[key].Count).Select((string key) => member.After.Handlers[key].Method);
                    var deltaCounts = CommonNames.Where((string key) => member.After.Handlers[key].Count != member.Before.Handlers[key].Count).Select((string key) => member.After.Handlers[key].Count - member.Before.Handlers[key].Count);
                    var counts = CommonNames.Where((string key) => member.After.Handlers[key].Count != member.Before.Handlers[key].Count).Select((string key) => member.After.Handlers[key].Count);

                    var additTargsNoncomm = MyExclusiveNames.Select((string key) => member.Before.Handlers[key].Target);
                    var additMethsNoncomm = MyExclusiveNames.Select((string key) => member.Before.Handlers[key].Method);
                    // A removed handler's delta is minus its earlier count.
                    var deltasNoncomm = MyExclusiveNames.Select((string key) => member.Before.Handlers[key].Count * -1);
                    var countsNoncomm = new List<int>(new int[deltasNoncomm.Count()]); // Removed handlers now have a count of zero.

                    targets = targets.Concat(additTargsNoncomm);
                    additionalMethods = additionalMethods.Concat(additMethsNoncomm);
                    counts = counts.Concat(countsNoncomm);
                    deltaCounts = deltaCounts.Concat(deltasNoncomm);

                    // The name comes from Before, which for placeholder pairs has the member
                    // copied from After.
                    ReportEntry objmeal = new ReportEntry(member.Before.GetDisplayName(), targets.ToList(), additionalMethods.ToList(), counts.ToList(), deltaCounts.ToList(), member.Before.IsStatic);
                    report.Add(objmeal);
                }

                return report;
            }

            /// <summary>
            /// One entry per comparison with at least one new key, listing only the new keys and
            /// their counts in After.
            /// </summary>
            public List<ReportEntry> GetAddedReport()
            {
                var addedMembers = GetChanged(true, false).ToArray();
                List<ReportEntry> report = new List<ReportEntry>();
                foreach (var member in addedMembers)
                {
                    var MyExclusiveNames = member.After.Handlers.Keys.Except(member.Before.Handlers.Keys);

                    var targets = MyExclusiveNames.Select((string key) => member.After.Handlers[key].Target);
                    var additionalMethods = MyExclusiveNames.Select((string key) => member.After.Handlers[key].Method);
                    var counts = MyExclusiveNames.Select((string key) => member.After.Handlers[key].Count);

                    // Built without deltas, so Count_Deltas stays null and the HTML shows 0 for
                    // them.
                    ReportEntry objmeal = new ReportEntry(member.Before.GetDisplayName(), targets.ToList(), additionalMethods.ToList(), counts.ToList(), member.Before.IsStatic);
                    report.Add(objmeal);
                }
                return report;
            }

            /// <summary>
            /// Changed and removed rows come first, then added ones. A member with both kinds
            /// yields two entries.
            /// </summary>
            public List<ReportEntry> GetReport()
            {
                var incr = GetChangedReport(false);
                var added = GetAddedReport();
                return incr.Concat(added).ToList();
            }
        }

        /// <summary>
        /// Report row for one member. Targets, methods, counts and deltas are parallel lists read
        /// by the same index.
        /// </summary>
        public class ReportEntry
        {
            string eventName;
            List<string> additionalTargets;
            List<string> additionalMethods;
            List<int> countDeltas;
            List<int> counts;
            public bool IsStatic;

            /// <summary>
            /// Leaves Count_Deltas null.
            /// </summary>
            public ReportEntry(string name, List<string> targets, List<string> methods, List<int> countValues, bool isStatic)
            {
                Event = name;
                Additional_Targets = targets;
                Additional_Methods = methods;
                Count = countValues;
                IsStatic = isStatic;
            }

            public ReportEntry(string name, List<string> targets, List<string> methods, List<int> countValues, List<int> deltas, bool isStatic)
            {
                Event = name;
                Additional_Targets = targets;
                Additional_Methods = methods;
                Count = countValues;
                Count_Deltas = deltas;
                this.IsStatic = isStatic;
            }

            public ReportEntry()
            {
            }

            public string Event { get => eventName; set => eventName = value; }
            public List<string> Additional_Targets { get => additionalTargets; set => additionalTargets = value; }
            public List<string> Additional_Methods { get => additionalMethods; set => additionalMethods = value; }
            public List<int> Count_Deltas { get => countDeltas; set => countDeltas = value; }
            public List<int> Count { get => counts; set => counts = value; }
        }
        #endregion

        #region Public Methods
        #region Delta

        /// <summary>
        /// The static prefixes are paired index by index, so both snapshots are expected to list
        /// the same static members in the same order. Example: before has 5 members with split 3,
        /// after has 7 with split 4, so shift is 1. Indexes 0–2 pair directly, after[3] gets an
        /// empty Before, before[3..4] pair with after[4..5], and after[6] is paired as added.
        /// </summary>
        public static SnapshotDelta Compare(Snapshot before, Snapshot after)
        {
            SnapshotDelta mod_backup = new SnapshotDelta();
            mod_backup.Comparisons = new List<MemberComparison>();

            // The index returned for the first non-static holder marks where instance members
            // begin.
            int split_0 = QGL.WZ(before.Members, (MemberHandlers holder) => !holder.IsStatic);
            int split_1 = QGL.WZ(after.Members, (MemberHandlers holder) => !holder.IsStatic);

            // -1 means no instance members, so the whole array is treated as the static range.
            split_0 = split_0 != -1 ? split_0 : before.Members.Length;
            split_1 = split_1 != -1 ? split_1 : after.Members.Length;

            // Reads after.Members at every static index of before, so after must hold at least
            // split_0 members.
            for (int dex = 0; dex < split_0; dex++)
            {
                MemberComparison membersoror_byinst = new MemberComparison();
                membersoror_byinst.Before = before.Members[dex];
                membersoror_byinst.After = after.Members[dex];
                mod_backup.Comparisons.Add(membersoror_byinst);
            }

            // Instance members start at split_0 in before and at split_1 in after; shift maps a
            // before index onto the matching after index.
            int shift = split_1 - split_0;

            // ivm is the snapshot with more instance members and ivm2 the one with fewer; the tail
            // loop below walks the members only ivm has, starting at tailStart.
            Snapshot ivm = before.Members.Length + shift > after.Members.Length ? before : after;
            Snapshot ivm2 = ivm == before ? after : before;
            // In the example, ivm is after and tailStart is 5 + 1 = 6. When before is longer,
            // tailStart is after.Length - shift, the first before index left unpaired.
            int tailStart = ivm == before ? after.Members.Length - shift : before.Members.Length + shift;

            // Runs only when after has more static members than before; those extras are paired
            // with an empty Before, so every handler reads as added.
            for (int dex = split_0; dex < split_1; dex++)
            {
                MemberComparison members_byinst = new MemberComparison();
                members_byinst.Before = new MemberHandlers
                {
                    Member = after.Members[dex].Member,
                    Handlers = new Dictionary<string, HandlerCount>(),
                    IsStatic = after.Members[dex].IsStatic
                };
                members_byinst.After = after.Members[dex];
                mod_backup.Comparisons.Add(members_byinst);
            }

            // Stops at whichever array runs out first, once before's indexes are shifted by the
            // instance offset.
            for (int dex = split_1; dex < Math.Min(after.Members.Length, before.Members.Length + shift); dex++)
            {
                MemberComparison members_byinst = new MemberComparison();
                members_byinst.Before = before.Members[dex - shift];
                members_byinst.After = after.Members[dex];
                mod_backup.Comparisons.Add(members_byinst);
            }

            // Members past the shorter instance range get an empty partner. Taken from before,
            // they read as all removed; taken from after, as all added.
            for (int dex = tailStart; dex < ivm.Members.Length; dex++)
            {
                MemberComparison members_byinst = new MemberComparison();
                MemberHandlers empty = new MemberHandlers
                {
                    Member = ivm.Members[dex].Member,
                    Handlers = new Dictionary<string, HandlerCount>(),
                    IsStatic = ivm.Members[dex].IsStatic
                };
                MemberHandlers existing = ivm.Members[dex];

                if (ivm == before)
                {
                    members_byinst.Before = existing;
                    members_byinst.After = empty;
                }
                else
                {
                    members_byinst.Before = empty;
                    members_byinst.After = existing;
                }
                mod_backup.Comparisons.Add(members_byinst);
            }
            return mod_backup;
        }
        #endregion

        #region Misc
        /// <summary>
        /// A null snapshot gives null entries and null title, so the allowEmpty path returns the
        /// markup for a missing report.
        /// </summary>
        public static string ToHtml(Snapshot snapshot)
        {
            return BuildHtml(snapshot?.GetReport(), snapshot?.ToString(), true);
        }

        /// <summary>
        /// Markup is the fixed preamble, style and wrapper around either a message or one block per
        /// entry.
        /// </summary>
        public static string BuildHtml(IEnumerable<ReportEntry> entries, string title, bool allowEmpty = false)
        {
            string html_out = IIL.ZZ(9748);
            string html_style = IIL.ZZ(9855);
            string html_open_branch = IIL.ZZ(10683);
            string html_closed_branch = IIL.ZZ(11417);
            string tab_title = string.Format(IIL.ZZ(11468), title);

            // Without allowEmpty, null and empty input both give the same message. With it, each
            // case gets its own message.
            if ((entries == null || !entries.Any()) && !allowEmpty)
                return html_out + html_style + html_open_branch + IIL.ZZ(11489) + html_closed_branch;

            if (entries == null)
                return html_out + html_style + html_open_branch + IIL.ZZ(11564) + html_closed_branch;

            if (!entries.Any())
                return html_out + html_style + html_open_branch + IIL.ZZ(11645) + html_closed_branch;

            // Entries are enumerated again here after Any, so a lazy sequence is evaluated twice.
            string html_full = string.Join(
                "",
                entries.Select((ReportEntry entry) => BuildEntryHtml(entry))
                );

            // The title is only included when there are entries to show.
            return html_out + html_style + tab_title + html_open_branch + html_full + html_closed_branch;
        }
        #endregion
        #endregion

        #region Binding Flags
        /// <summary>
        /// Every BindingFlags bit set, so lookups match public and non-public, static and instance
        /// members.
        /// </summary>
        const BindingFlags AllFlags = ~BindingFlags.Default;

        public static BindingFlags MemberFlags;
        public static BindingFlags StaticMemberFlags;
        #endregion

        #region Private Methods
        #region Assembly Watcher
        /// <summary>
        /// Static events from every assembly scanned or watched so far. It stays null until the
        /// first event is cached.
        /// </summary>
        static HashSet<EventInfo> cachedEvents;
        static HashSet<EventInfo> Events_Cached { get => cachedEvents; set => cachedEvents = value; }

        static HashSet<Assembly> cachedAssemblies;
        static HashSet<Assembly> Assemblies_Cached { get => cachedAssemblies; set => cachedAssemblies = value; }

        /// <summary>
        /// Guards the creation of and additions to both caches.
        /// </summary>
        static readonly object cacheLock = new object();

        /// <summary>
        /// The assembly set must exist before subscribing, because OnAssemblyLoad reads it without
        /// a null check.
        /// </summary>
        public static void StartWatching()
        {
            EnsureAssemblyCache();

            AppDomain.CurrentDomain.AssemblyLoad += OnAssemblyLoad;
        }

        /// <summary>
        /// Already cached events stay cached after unsubscribing.
        /// </summary>
        public static void StopWatching()
        {
            AppDomain.CurrentDomain.AssemblyLoad -= OnAssemblyLoad;
        }

        /// <summary>
        /// Runs on the loading thread for each newly loaded assembly and adds its static events to
        /// the shared cache.
        /// </summary>
        static void OnAssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            Assembly current_assembly = args.LoadedAssembly;

            if (!Assemblies_Cached.Contains(current_assembly))
            {
                // The assembly is marked before its types are read, so one whose GetTypes fails is
                // not retried later.
                CacheAssembly(current_assembly);

                Type[] types = new Type[0];

                try { types = args.LoadedAssembly.GetTypes(); }
                catch (Exception) { }

                foreach (Type type in types)
                {
                    // Only static events are cached, including inherited ones.
                    EventInfo[] events = type.GetEvents(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);

                    foreach (EventInfo one_event in events)
                    {
                        CacheEvent(one_event);
                    }
                }
            }
        }

        /// <summary>
        /// Catches up on assemblies loaded while no watcher was running, or before StartWatching
        /// was called.
        /// </summary>
        static void ScanLoadedAssemblies()
        {
            // The filter is lazy and runs only in the loop below, after EnsureAssemblyCache has
            // created the set it reads.
            var watched_assemblies = AppDomain.CurrentDomain.GetAssemblies().Where((Assembly assembly) => !Assemblies_Cached.Contains(assembly));

            EnsureAssemblyCache();

            foreach (Assembly assem in watched_assemblies)
            {
                CacheAssembly(assem);

                List<Type> types = new List<Type>();

                // If GetTypes throws, the list stays empty and the assembly contributes no events.
                try { types = assem.GetTypes().ToList(); }
                catch (Exception) { }

                foreach (Type type in types)
                {
                    EventInfo[] events = type.GetEvents(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic |
                        BindingFlags.FlattenHierarchy);

                    foreach (EventInfo one_event in events)
                        CacheEvent(one_event);
                }
            }
        }

        /// <summary>
        /// Creates the set on first use; HashSet ignores duplicate events.
        /// </summary>
        static void CacheEvent(EventInfo eventInfo)
        {
            lock (cacheLock)
            {
                if (Events_Cached == null)
                {
                    Events_Cached = new HashSet<EventInfo>();
                }

                Events_Cached.Add(eventInfo);
            }
        }

        /// <summary>
        /// Same lazy creation as CacheEvent; adding an assembly twice has no effect.
        /// </summary>
        static void CacheAssembly(Assembly assembly)
        {
            lock (cacheLock)
            {
                if (Assemblies_Cached == null)
                {
                    Assemblies_Cached = new HashSet<Assembly>();
                }

                Assemblies_Cached.Add(assembly);
            }
        }

        /// <summary>
        /// Creates the assembly set without adding anything, so Contains checks can run safely
        /// before any scan.
        /// </summary>
        static void EnsureAssemblyCache()
        {
            lock (cacheLock)
            {
                if (Assemblies_Cached == null)
                {
                    Assemblies_Cached = new HashSet<Assembly>();
                }
            }
        }

        /// <summary>
        /// Includes instance events as well; CollectMembers only finds handlers for those whose
        /// same-named field can be read with a null target.
        /// </summary>
        static IEnumerable<EventInfo> GetEvents(Type type)
        {
            return type.GetEvents(AllFlags);
        }

        /// <summary>
        /// Each type is resolved again by name and assembly name. Types that do not resolve come
        /// back null and are dropped.
        /// </summary>
        static IEnumerable<EventInfo> GetEvents(Assembly assembly)
        {
            return
                from type in assembly.GetTypes()
                    .Select(loaded => Type.GetType(loaded.FullName + IIL.ZZ(12178) + loaded.Assembly.GetName().Name))
                where type != null
                from events in type.GetEvents(AllFlags)
                select events;
        }
        #endregion

        #region HTML Generator
        /// <summary>
        /// One block per entry: a heading from the event name, then one row per handler index.
        /// </summary>
        static string BuildEntryHtml(ReportEntry entry)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat(IIL.ZZ(11724), HtmlEncode(entry.Event));

            // Methods, counts and deltas are indexed with the targets' index, so all lists must be
            // at least as long as the targets list.
            for (int dex = 0; dex < entry.Additional_Targets.Count; dex++)
            {
                int num = 0;

                // Entries without deltas show 0.
                if (entry.Count_Deltas != null)
                    num = entry.Count_Deltas[dex];

                char by_type = entry.IsStatic ? 'S' : 'I';

                stringBuilder.AppendFormat(IIL.ZZ(11845), new object[]
                    {
                        HtmlEncode(entry.Additional_Targets[dex]),
                        HtmlEncode(entry.Additional_Methods[dex]),
                        entry.Count[dex],
                        num,
                        by_type
                    });
            }

            stringBuilder.Append(IIL.ZZ(12075));

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Event, target and method text pass through here before being placed in the markup; the
        /// numbers and letter do not.
        /// </summary>
        static string HtmlEncode(string text)
        {
            return XKL.OZ(text);
        }
        #endregion
        #endregion
    }
}
