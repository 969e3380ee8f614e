/*
 * Drives the navigator's WinForms windows and classes against XML repository files that each test
 * writes into its own temp directory. The static helpers build instance, relationship and geometry
 * XML as strings; Repo wraps them with the Civil schema into a file, and Consensus rewrites the
 * same instances under "c-" ids with a design history. Modal dialogs block the test thread, so
 * each test queues an OnDialog handler on Application.Idle before the call that opens the dialog,
 * and the handler acts on the form once it is visible. Program.ExitCode is static and shared, so
 * the constructor resets it before each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bentley.ECObjects.Instance;
using Bentley.ECObjects.Schema;
using Bentley.Geometry;
using Bentley.Geometry.Common;
using Bentley.Windowing;
using CivilDifferencingNavigator;
using Xunit;

/// <summary>
/// xUnit does not run tests of one collection in parallel, so tests here never touch the
/// process-wide Application.Idle event and Application.OpenForms at the same time.
/// </summary>
[Collection("WinForms")]
public class NavigatorTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new class instance for each test, so every test gets a fresh directory; the
    /// "N" format gives 32 hex digits with no dashes.
    /// </summary>
    private readonly string m_dir = Path.Combine(Path.GetTempPath(), "navtests-" + Guid.NewGuid().ToString("N"));

    public NavigatorTests()
    {
        Directory.CreateDirectory(m_dir);
        // A test that ends in a pull or a failed write sets a non-zero exit code; without this
        // reset a later test's ExitCode assertion would see it.
        Program.ExitCode = 0;
    }

    public void Dispose()
    {
        // Recursive, so the repositories, previews and other files a test leaves behind go with
        // the directory.
        Directory.Delete(m_dir, true);
    }

    /// <summary>
    /// Read once for the whole class; the XML declaration is stripped because the text is spliced
    /// inside a repository's Schemas element, and a declaration in the middle of a document is not
    /// well-formed XML.
    /// </summary>
    private static readonly string Schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Civil.ecschema.xml"))
        .Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", "");

    /// <summary>
    /// The SyncId is "S-" plus the id, so Inst("Alignment", "a1", "Main") gets SyncId S-a1; the
    /// differencing tests address it as ECKey "Alignment:S-a1". Extra property XML such as Line's
    /// output goes in unchanged.
    /// </summary>
    private static string Inst(string cls, string id, string name, string extra = "")
    {
        return "<Instance schema=\"Civil\" class=\"" + cls + "\" id=\"" + id + "\"><P name=\"Name\">" + name + "</P><P name=\"SyncId\">S-" + id + "</P>" + extra + "</Instance>";
    }

    /// <summary>The same instances under other ids (the SyncIds still pair them), in a repository with a design history.</summary>
    private string Consensus(string name, string instances)
    {
        // The regex prefixes every id, source and target attribute, so id="a1" becomes id="c-a1"
        // and a relationship's source="a1" becomes source="c-a1" and still joins its ends. SyncId
        // is element text, so it keeps its value and pairs each instance with its application
        // twin.
        string path = Repo(name, System.Text.RegularExpressions.Regex.Replace(instances, "(id|source|target)=\"", "$1=\"c-"));
        // Repo has already written the file, so the history element is added by rewriting the file
        // just before the closing Repository tag.
        File.WriteAllText(path, File.ReadAllText(path).Replace("</Repository>", "<History /></Repository>"));
        return path;
    }

    private static string Rel(string cls, string id, string source, string target)
    {
        // Source and target are the plain instance ids passed to Inst, so Rel("Alignment_Profile",
        // "r2", "a1", "p1") joins the Main alignment to its profile.
        return "<Relationship schema=\"Civil\" class=\"" + cls + "\" id=\"" + id + "\" source=\"" + source + "\" target=\"" + target + "\"/>";
    }

    private static string Line(double x)
    {
        // A line from the origin along x, so its length equals x. The "R" format with invariant
        // culture always writes '.' as the separator and round-trips the double. The exact text
        // also matters because tests swap geometry with Road.Replace(Line(100), Line(120)).
        return "<P name=\"Geometry\"><LineSegment><Pt x=\"0\" y=\"0\" z=\"0\"/><Pt x=\"" + x.ToString("R", System.Globalization.CultureInfo.InvariantCulture) + "\" y=\"0\" z=\"0\"/></LineSegment></P>";
    }

    // An alignment with its 3d line and profile, a corridor, and an alignment without a name with its profile.
    private static readonly string Road =
        Inst("Alignment", "a1", "Main", Line(100)) + Inst("LinearEntity3d", "l1", "Main 3d") + Inst("Profile", "p1", "Main profile") +
        Inst("Corridor", "c1", "Corridor") + Inst("Alignment", "a2", "") + Inst("Profile", "p2", "Unnamed profile") +
        Rel("Alignment_LinearEntity3d_Active", "r1", "a1", "l1") + Rel("Alignment_Profile", "r2", "a1", "p1") + Rel("Alignment_Profile", "r3", "a2", "p2");

    private string Repo(string name, string instances)
    {
        string path = Path.Combine(m_dir, name);
        // Each test writes its repositories under m_dir, so Dispose removes them.
        File.WriteAllText(path, "<Repository masterUnit=\"m\"><Schemas>" + Schema + "</Schemas><Instances>" + instances + "</Instances></Repository>");
        return path;
    }

    /// <summary>Runs <paramref name="act"/> on the first open form of type T once a modal loop idles; returns the waiting handler.</summary>
    private static EventHandler OnDialog<T>(Action<T> act) where T : Form
    {
        // The handler is declared before it is assigned so the lambda can refer to itself when it
        // unsubscribes.
        EventHandler idle = null;
        idle = (s, e) =>
        {
            // Idle fires again and again while a modal loop waits. Until a visible form of type T
            // exists, the handler returns and keeps waiting.
            T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
            if (form == null) return;
            // Unsubscribing before act means the handler runs exactly once. act may click a button
            // that opens another modal loop, and that loop's idle events must not re-enter this
            // handler.
            Application.Idle -= idle;
            act(form);
        };
        Application.Idle += idle;
        // Returned so a caller can remove a handler whose dialog never opened, as the push test
        // does with the commit error log.
        return idle;
    }

    private static IEnumerable<Control> All(Control c)
    {
        // Walks the tree depth-first and yields each control before its descendants, so nested
        // panels and user controls are searched too.
        foreach (Control x in c.Controls)
        {
            yield return x;
            foreach (Control y in All(x)) yield return y;
        }
    }

    /// <summary>Answers the next file dialog with <paramref name="path"/>.</summary>
    private static void AnswerFileDialog(string path)
    {
        // Matches the first visible form of any type. It then fills the first editable drop-down,
        // which is the path box, and clicks the first button whose text contains Save or Open.
        OnDialog<Form>(f =>
        {
            All(f).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            All(f).OfType<Button>().First(b => b.Text.Contains("Save") || b.Text.Contains("Open")).PerformClick();
        });
    }

    /// <summary>Application.Exit posts a quit that ends the next modal loop: an empty dialog takes it.</summary>
    private static void AbsorbQuit()
    {
        // The timer closes the sink after 2000 ms if no quit arrives, so the test cannot hang.
        // Both objects are disposed when the using blocks end.
        using (Form sink = new Form())
        using (Timer timer = new Timer { Interval = 2000 })
        {
            timer.Tick += (s, e) => sink.Close();
            timer.Start();
            sink.ShowDialog();
        }
    }

    private static ToolStripMenuItem Menu(Form form, string top, string item)
    {
        // Texts are compared exactly, including the '&' mnemonic markers, so "&File" must be
        // passed as written. First throws if no item matches.
        ToolStripMenuItem topItem = form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().First(i => i.Text == top);
        return topItem.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == item);
    }

    private static string[] Log(CivilDifferencingNavigatorForm form)
    {
        // The logger is a ListBox whose items are the logged lines.
        return form.CivilDifferencing.Logger.Items.Cast<string>().ToArray();
    }

    [Fact]
    public void StartWithoutArguments_OpensMainWindowWithDockedEventLog()
    {
        // No arguments means no repository is opened.
        using (CivilDifferencingNavigatorForm form = new CivilDifferencingNavigatorForm(new ParseArgs(new string[0])))
        {
            form.Show();
            // Single also fails the test if the docking manager holds two contents with this id.
            WindowContent log = WindowManager.Get(form).Contents.Single(c => c.Id == "EventLogDockingID");
            Assert.Same(form.CivilDifferencing.Logger, log.Content);
            Assert.Equal(DockStyle.Bottom, log.Dock);
            Assert.False(log.Closeable);
            Assert.Null(form.CivilDifferencing.LocalConnection);
            Assert.Equal("Civil Differencing Navigator", form.Text);
        }
    }

    [Fact]
    public void StartWithFiles_OpensBothAndLogsTheirLabels_ItemBrowserListsTheirInstances_ExitClosesThem()
    {
        // The consensus file holds only a corridor. It is written by Repo, so it has no History
        // element.
        string app = Repo("road.dgn", Road), icm = Repo("road.icm.dgn", Inst("Corridor", "c1", "Corridor"));
        // Both "/" and "-" are accepted as switch prefixes.
        using (CivilDifferencingNavigatorForm form = new CivilDifferencingNavigatorForm(new ParseArgs(new[] { "/app:" + app, "-icm:" + icm })))
        {
            form.Show();
            // The labels drop only the last extension: "road.dgn" gives "road" and "road.icm.dgn"
            // gives "road.icm".
            Assert.Equal("road", form.CivilDifferencing.LocalConnection.DisplayLabel);
            Assert.Equal("road.icm", form.CivilDifferencing.ConsensusConnection.Connection.DisplayLabel);
            Assert.Contains(Log(form), l => l.StartsWith("Application Repository road was successfully opened"));
            Assert.Contains(Log(form), l => l.StartsWith("Consensus repository road.icm was successfully opened"));
            Assert.Equal("Civil Differencing Navigator - Application Repository - road", form.Text);

            Menu(form, "&View", "&Item Browser").PerformClick();
            TreeView browser = All(form).OfType<Bentley.EC.Controls.ECBrowserControl>().Single();
            Assert.Equal(new[] { "road", "road.icm" }, browser.Nodes.Cast<TreeNode>().Select(n => n.Text));
            // Sums the nodes two levels below the "road" node. The count of 9 is Road's six
            // instances (a1, l1, p1, c1, a2, p2) plus its three relationships.
            Assert.Equal(9, browser.Nodes[0].Nodes.Cast<TreeNode>().Sum(n => n.Nodes.Count));

            Menu(form, "&File", "E&xit").PerformClick();
            // Exit posts a quit message; the sink dialog takes it so the quit does not end a later
            // modal loop in another test.
            AbsorbQuit();
            Assert.False(form.CivilDifferencing.LocalConnection.IsOpen);
            Assert.False(form.CivilDifferencing.ConsensusConnection.Connection.IsOpen);
        }
    }

    [Fact]
    public void OpenRepository_LogsAndRefusesAFileThatIsNoRepository()
    {
        string bad = Path.Combine(m_dir, "bad.dgn");
        File.WriteAllText(bad, "<NotARepository/>");
        // A null ParseArgs opens no repository, so only the explicit calls below try to open a
        // file.
        CivilDifferencingNavigatorClass navigator = new CivilDifferencingNavigatorClass(null, new ListBox());
        Assert.False(navigator.OpenApplicationRepository(bad));
        Assert.False(navigator.OpenConsensusRepository(bad));
        Assert.Null(navigator.LocalConnection);
        // The log line holds the full path and ends with a period.
        Assert.Contains("Unable to open application repository : " + bad + ".", navigator.Logger.Items.Cast<string>());
        Assert.Contains("Unable to open consensus repository : " + bad + ".", navigator.Logger.Items.Cast<string>());
    }

    [Fact]
    public void CreateConsensusRepository_CopiesSeedImportsSchemaStartsHistoryAndInsertsEveryInstance()
    {
        // The consensus file does not exist yet; CreateConsensusRepository asks for its path
        // through a file dialog.
        string app = Repo("road.dgn", Road), icm = Path.Combine(m_dir, "new.icm.dgn");
        ParseArgs args = new ParseArgs { AppRepoFile = app };
        CivilDifferencingNavigatorClass navigator = new CivilDifferencingNavigatorClass(args, new ListBox());
        // The program finds the seed at BaseDirectory + name; the test host's BaseDirectory has no final separator.
        string seed = AppDomain.CurrentDomain.BaseDirectory + "CivilDifferencingNavigatorSeed.dgn";
        // copied is true only when this test puts the seed there, so the finally block deletes
        // only its own copy and leaves an existing file alone.
        bool copied = !File.Exists(seed);
        if (copied) File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CivilDifferencingNavigatorSeed.dgn"), seed);
        // Queued before the blocking call, so the path is typed in once the dialog's loop idles.
        AnswerFileDialog(icm);
        try
        {
            navigator.CreateConsensusRepository();
        }
        finally
        {
            if (copied) File.Delete(seed);
        }

        // Creating the repository does not leave it open as the consensus connection.
        Assert.Null(navigator.ConsensusConnection);
        Assert.Equal(0, Program.ExitCode);
        Bentley.ECSystem.Repository.RepositoryFile created = Bentley.ECSystem.Repository.RepositoryFile.Load(icm);
        Assert.Equal("Civil", created.Schemas.Single().Name);
        // Two revisions in this order: the history is started first, then the instances are
        // inserted.
        Assert.Equal(new[] { "Initialize Design History", "Populate repository with initial dataset" }, created.Revisions.Select(r => r.Message));
        // All nine of Road's instances and relationships are inserted.
        Assert.Equal(9, created.Instances.Count);
        // Every instance got a new id; relationships join the new ids.
        Assert.DoesNotContain(created.Instances, i => i.InstanceId.Length < 30);
        IECRelationshipInstance active = created.Instances.OfType<IECRelationshipInstance>().Single(r => r.ClassDefinition.Name == "Alignment_LinearEntity3d_Active");
        Assert.Equal("Main", active.Source["Name"].StringValue);
        // The geometry goes through with the source end: Line(100) still measures 100.
        Assert.Equal(100.0, ((LineSegment)active.Source["Geometry"].NativeValue).Length());
    }

    [Fact]
    public void AboutDialog_ShowsVersion()
    {
        string text = null;
        // Gathers the text of every control, joined with '|', then closes the dialog so ShowDialog
        // returns.
        OnDialog<AboutDialog>(d => { text = string.Join("|", All(d).Select(c => c.Text)); d.Close(); });
        new AboutDialog().ShowDialog();
        Assert.Contains("Version 1.0.0.0", text);
    }

    [Fact]
    public void ParseArgs_ReadsEachModeAndBothFiles_RefusesUnknownArguments()
    {
        Assert.Equal(ProgramMode.Normal, new ParseArgs().Mode);
        foreach (ProgramMode mode in Enum.GetValues(typeof(ProgramMode)))
        {
            // Each mode is accepted both by its lower-cased name and by its number, with either
            // prefix.
            Assert.Equal(mode, new ParseArgs(new[] { "/mode:" + mode.ToString().ToLowerInvariant() }).Mode);
            Assert.Equal(mode, new ParseArgs(new[] { "-mode:" + (int)mode }).Mode);
        }
        // The value is everything after the switch's first colon, so the drive colon and the space
        // survive: "/app:C:\a b.dgn" gives "C:\a b.dgn".
        ParseArgs files = new ParseArgs(new[] { "/app:C:\\a b.dgn", "/icm:x.icm.dgn" });
        Assert.Equal("C:\\a b.dgn", files.AppRepoFile);
        Assert.Equal("x.icm.dgn", files.IcmRepoFile);
        // An unknown mode name, a number with no mode, a bare file name and an unknown switch are
        // all refused.
        Assert.Throws<ArgumentException>(() => new ParseArgs(new[] { "/mode:merge" }));
        Assert.Throws<ArgumentException>(() => new ParseArgs(new[] { "/mode:7" }));
        Assert.Throws<ArgumentException>(() => new ParseArgs(new[] { "road.dgn" }));
        Assert.Throws<ArgumentException>(() => new ParseArgs(new[] { "/file:road.dgn" }));
    }

    private static IECPropertyValue GeometryValue(IGeometry geometry)
    {
        // The schema is parsed from the same text the repositories embed, so the comparer gets a
        // real Geometry property value and not a bare geometry object.
        IECSchema schema = new Bentley.ECObjects.XML.ECSchemaXmlStreamReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(Schema))).Deserialize();
        IECInstance instance = schema.GetClass("Alignment").CreateInstance();
        instance["Geometry"].NativeValue = geometry;
        return instance["Geometry"];
    }

    [Fact]
    public void AppInstanceComparer_ComparesGeometryWithinItsTolerance()
    {
        AppInstanceComparer comparer = new AppInstanceComparer();
        // The arc has center (1,2,0), radius 50 and a varying sweep. The chain is a line of length
        // x followed by the one-radian arc.
        Func<double, IGeometry> arc = sweep => new CircularArc(new DPoint3d(1, 2, 0), 50, Angle.FromRadians(0), Angle.FromRadians(sweep));
        Func<double, IGeometry> chain = x => new CurveChain(new IPrimitiveCurve[] { new LineSegment(new DPoint3d(0, 0, 0), new DPoint3d(x, 0, 0)), (IPrimitiveCurve)arc(1) });

        // These pairs bound the comparer's tolerance from both sides. A sweep change of 1e-11 rad
        // passes and 1e-6 rad fails; a line end moved by 1e-9 passes and by 1e-7 fails.
        Assert.True(comparer.Compare(GeometryValue(arc(1)), GeometryValue(arc(1 + 1e-11))));
        Assert.False(comparer.Compare(GeometryValue(arc(1)), GeometryValue(arc(1 + 1e-6))));
        Assert.True(comparer.Compare(GeometryValue(chain(10)), GeometryValue(chain(10 + 1e-9))));
        Assert.False(comparer.Compare(GeometryValue(chain(10)), GeometryValue(chain(10 + 1e-7))));
        // Different kinds of geometry, and equal shapes with different extended data, differ.
        Assert.False(comparer.Compare(GeometryValue(arc(1)), GeometryValue(chain(10))));
        IGeometry tagged = arc(1);
        tagged.ExtendedData["Feature"] = "Road";
        Assert.False(comparer.Compare(GeometryValue(arc(1)), GeometryValue(tagged)));
        // Two missing values count as equal.
        Assert.True(comparer.Compare(null, null));
    }

    private static IList<IECInstance> PreFilter(string file, string filterType)
    {
        // Opens the file as the application repository and reads every Civil instance. It then
        // calls the private PreFilterInstances through reflection.
        CivilDifferencingNavigatorClass navigator = new CivilDifferencingNavigatorClass(new ParseArgs { AppRepoFile = file }, new ListBox());
        IList<IECInstance> all = Bentley.DesignSync.DesignSyncHelper.QueryAll(navigator.LocalConnection, new[] { "Civil" }, null);
        MethodInfo preFilter = typeof(CivilDifferencingNavigatorClass).GetMethod("PreFilterInstances", BindingFlags.NonPublic | BindingFlags.Instance);
        // The filter enum's type is read from the method's third parameter and parsed from its
        // name, so the test never names the type.
        object type = Enum.Parse(preFilter.GetParameters()[2].ParameterType, filterType);
        object[] args = { all, new List<IECInstance>(), type };
        // args[1] is a list the method fills with the instances it drops.
        IList<IECInstance> kept = (IList<IECInstance>)preFilter.Invoke(navigator, args);
        // Kept plus dropped must add up to the input, so the filter loses no instance.
        Assert.Equal(all.Count, kept.Count + ((List<IECInstance>)args[1]).Count);
        navigator.CleanUp();
        return kept;
    }

    private static string[] Names(IList<IECInstance> instances)
    {
        // Instances read as "Class:Name" and relationships as "Class:SourceName>TargetName". The
        // result is sorted, so the comparison ignores the filter's order.
        return instances.Select(i => i.ClassDefinition.Name + ":" + (i is IECRelationshipInstance r ? r.Source["Name"].StringValue + ">" + r.Target["Name"].StringValue : i["Name"].StringValue)).OrderBy(s => s).ToArray();
    }

    [Fact]
    public void PreFilter_PushDropsUnnamedParentsWithTheirChildren_PullAlsoDropsCorridorsAndAlignmentsWithoutTheir3dLine()
    {
        // Road's nine plus a Side alignment with its 3d line, and a corridor line joined to that
        // same 3d line: 14 in all.
        string file = Repo("road.dgn", Road + Inst("Alignment", "a3", "Side") + Inst("CorridorLine", "cl", "Edge") + Inst("LinearEntity3d", "l3", "Side 3d") +
                                       Rel("Alignment_LinearEntity3d_Active", "r4", "a3", "l3") + Rel("CorridorLine_LinearEntity3d", "r5", "cl", "l3"));
        // Push keeps 11 of the 14. It drops the unnamed alignment a2, its profile p2 and the
        // relationship r3 that joins them.
        string[] push = Names(PreFilter(file, "Push"));
        Assert.Equal(new[] { "Alignment:Main", "Alignment:Side", "Alignment_LinearEntity3d_Active:Main>Main 3d", "Alignment_LinearEntity3d_Active:Side>Side 3d",
                             "Alignment_Profile:Main>Main profile", "Corridor:Corridor", "CorridorLine:Edge", "CorridorLine_LinearEntity3d:Edge>Side 3d",
                             "LinearEntity3d:Main 3d", "LinearEntity3d:Side 3d", "Profile:Main profile" }, push);
        // Pull keeps only the Main alignment's group: the alignment, its 3d line, its profile and
        // the two relationships.
        string[] pull = Names(PreFilter(file, "Pull"));
        Assert.Equal(new[] { "Alignment:Main", "Alignment_LinearEntity3d_Active:Main>Main 3d", "Alignment_Profile:Main>Main profile",
                             "LinearEntity3d:Main 3d", "Profile:Main profile" }, pull);
        // Create drops nothing.
        Assert.Equal(14, PreFilter(file, "Create").Count);
    }

    private static Bentley.DesignSync.Controls.DifferencingControl DiffControl(Form dialog)
    {
        return All(dialog).OfType<Bentley.DesignSync.Controls.DifferencingControl>().Single();
    }

    [Fact]
    public void Push_ListsTheApplicationsChanges_AcceptWithMessageWritesThemAsARevision_ARejectedNewItemTakesItsRelationships()
    {
        // Compared with the consensus, the application lengthens a1 to 120, removes the corridor,
        // adds profile p9 under a1, and adds alignment a3 with its 3d line, profile and two
        // relationships.
        string app = Repo("road.dgn", Road.Replace(Line(100), Line(120)).Replace(Inst("Corridor", "c1", "Corridor"), "") +
                                      Inst("Profile", "p9", "New profile") + Rel("Alignment_Profile", "r9", "a1", "p9") +
                                      Inst("Alignment", "a3", "New", Line(50)) + Inst("LinearEntity3d", "l3", "New 3d") + Inst("Profile", "p3", "New alignment's profile") +
                                      Rel("Alignment_LinearEntity3d_Active", "r10", "a3", "l3") + Rel("Alignment_Profile", "r11", "a3", "p3"));
        // The consensus is the unchanged Road under "c-" ids.
        string icm = Consensus("road.icm.dgn", Road);
        CivilDifferencingNavigatorClass navigator = new CivilDifferencingNavigatorClass(new ParseArgs { AppRepoFile = app, IcmRepoFile = icm }, new ListBox());
        string[] shown = null, errors = null;
        EventHandler logShown = null;
        // Each nested handler is queued before the click that opens its dialog: the differencing
        // dialog, then the commit message, then the error log.
        OnDialog<FormDifferencingNavigator>(d =>
        {
            shown = DiffControl(d).DisplayedItems.Select(s => s.ECKey.ToString()).ToArray();
            // An ECKey is the class name and the SyncId; rejecting the new alignment is expected
            // to take its 3d line, profile and relationships with it.
            DiffControl(d).SetAcceptState(new ECKey("Alignment:S-a3"), Bentley.DesignSync.Interfaces.AcceptState.Rejected);
            OnDialog<Bentley.DesignSync.Controls.CommitMessage>(m =>
            {
                logShown = OnDialog<CommitErrorLog>(log => { errors = All(log).OfType<ListBox>().Single().Items.Cast<string>().ToArray(); log.Close(); });
                m.CommitMessageText = "Widen main"; m.IsMajorChange = true; m.AcceptButton.PerformClick();
            });
            DiffControl(d).AcceptChangesButton.PerformClick();
        });
        Assert.True(navigator.UpdateConsensusRepository());
        // Removes the waiting handler so it cannot catch a dialog in a later test.
        Application.Idle -= logShown;
        Assert.Equal(0, Program.ExitCode);
        // Still null, so no error log was shown.
        Assert.Null(errors);
        Assert.Equal(9, shown.Length);
        Bentley.ECSystem.Repository.RepositoryFile written = Bentley.ECSystem.Repository.RepositoryFile.Load(icm);
        Assert.Equal("Widen main", written.Revisions.Last().Message);
        Assert.True(written.Revisions.Last().IsMajor);
        // The consensus instance is found by its own id "c-a1" and now carries the application's
        // 120-long line.
        Assert.Equal(120.0, ((LineSegment)written.Find("c-a1")["Geometry"].NativeValue).Length());
        // The corridor removed in the application is deleted from the consensus.
        Assert.Null(written.Find("c-c1"));
        IECRelationshipInstance added = written.Instances.OfType<IECRelationshipInstance>().Single(r => r.Target["Name"].StringValue == "New profile");
        // The new relationship points at the existing consensus alignment's id, not the
        // application's "a1".
        Assert.Equal("c-a1", added.Source.InstanceId);
        // The consensus's nine, less the corridor, with the new profile and its relationship; nothing of the rejected alignment.
        Assert.Equal(10, written.Instances.Count);
    }

    /// <summary>
    /// A corridor c2 with its corridor line cl and that line's 3d line l2, chained by two
    /// relationships: five instances.
    /// </summary>
    private static readonly string Corridor =
        Inst("Corridor", "c2", "Corridor 2") + Inst("CorridorLine", "cl", "Edge") + Inst("LinearEntity3d", "l2", "Edge 3d") +
        Rel("Corridor_CorridorLine", "r6", "c2", "cl") + Rel("CorridorLine_LinearEntity3d", "r7", "cl", "l2");

    [Fact]
    public void DifferencingDialog_AcceptStateSpreadsOverACorridor_PreviewWritesACopy_RejectWritesNothing()
    {
        // The application lengthens a1 to 120 and adds the corridor group plus profile p9 under
        // a1.
        string app = Repo("road.dgn", Road.Replace(Line(100), Line(120)) + Corridor + Inst("Profile", "p9", "New profile") + Rel("Alignment_Profile", "r9", "a1", "p9"));
        string icm = Consensus("road.icm.dgn", Road);
        // Snapshot of the file, so the test can show that rejecting writes nothing.
        string before = File.ReadAllText(icm);
        CivilDifferencingNavigatorClass navigator = new CivilDifferencingNavigatorClass(new ParseArgs { AppRepoFile = app, IcmRepoFile = icm }, new ListBox());
        Dictionary<string, Bentley.DesignSync.Interfaces.AcceptState> states = null;
        // The preview is expected in the temp directory under the consensus's file name.
        string preview = Path.Combine(Path.GetTempPath(), "road.icm.dgn");
        OnDialog<FormDifferencingNavigator>(d =>
        {
            Bentley.DesignSync.Controls.DifferencingControl control = DiffControl(d);
            Bentley.DesignSync.Interfaces.IObjectStatus corridor = control.ObjectStatusCollection.Single(o => o.ECKey.ToString() == "Corridor:S-c2");
            control.SetAcceptState(corridor.ECKey, Bentley.DesignSync.Interfaces.AcceptState.Rejected);
            control.SetAcceptState(new ECKey("Alignment:S-a1"), Bentley.DesignSync.Interfaces.AcceptState.Rejected);
            // The states are captured while both rejections are in force, before the corridor is
            // accepted again.
            states = control.ObjectStatusCollection.ToDictionary(o => o.ECKey.ToString(), o => o.AcceptedState);
            control.SetAcceptState(corridor.ECKey, Bentley.DesignSync.Interfaces.AcceptState.Accepted);
            control.PreviewChangesButton.PerformClick();
            // Preview writes its copy first; Reject then closes the dialog, so the update returns
            // false.
            control.RejectChangesButton.PerformClick();
        });
        Assert.False(navigator.UpdateConsensusRepository());
        // The corridor's line and its 3d line follow the corridor.
        Assert.Equal(Bentley.DesignSync.Interfaces.AcceptState.Rejected, states["CorridorLine:S-cl"]);
        Assert.Equal(Bentley.DesignSync.Interfaces.AcceptState.Rejected, states["LinearEntity3d:S-l2"]);
        // So does the alignment's new profile; a relationship is accepted unless an end that already exists is rejected.
        Assert.Equal(Bentley.DesignSync.Interfaces.AcceptState.Rejected, states["Profile:S-p9"]);
        Assert.Equal(Bentley.DesignSync.Interfaces.AcceptState.Rejected, states["Alignment_Profile:(Alignment:S-a1)->(Profile:S-p9)"]);
        Assert.Equal(Bentley.DesignSync.Interfaces.AcceptState.Accepted, states["Corridor_CorridorLine:(Corridor:S-c2)->(CorridorLine:S-cl)"]);
        // The preview holds the consensus's nine plus the re-accepted corridor's five, 14 in all;
        // the rejected p9 and its relationship are absent.
        Assert.Equal(14, Bentley.ECSystem.Repository.RepositoryFile.Load(preview).Instances.Count);
        Assert.Equal(before, File.ReadAllText(icm));
    }

    [Fact]
    public void DifferencingDialog_SetUpFromAnObjectSetOrAChangeSet_TakesAnAcceptStateChange()
    {
        var changeSet = new Bentley.EC.Persistence.ChangeSet(true);
        // A change set with a single created Profile, so the control lists exactly one status.
        changeSet.Add(new ECInstance(new ECClass("Profile")), Bentley.EC.Persistence.ChangeSetElementState.Created);
        // The host type is not public, so it is created through reflection with nonPublic set to
        // true.
        var host = (Bentley.DesignSync.Interfaces.IHostAppDifferencingControl)Activator.CreateInstance(
            typeof(FormDifferencingNavigator).Assembly.GetType("CivilDifferencingNavigator.HostManagerDSDifferencing"), true, true, true, null);
        var mode = Bentley.DesignSync.Interfaces.DifferencingControlDisplayMode.Modify;
        // Both initializations, one from a source service built over the change set and one from
        // the change set itself, must give the same single-item control.
        foreach (Action<FormDifferencingNavigator> initialize in new Action<FormDifferencingNavigator>[] {
            f => f.Initialize(host, Bentley.DesignSync.Differencing.DifferencingSourceServiceFactory.CreateInstance(changeSet), mode),
            f => f.Initialize(host, changeSet, mode) })
        {
            using (FormDifferencingNavigator form = new FormDifferencingNavigator())
            {
                initialize(form);
                Bentley.DesignSync.Controls.DifferencingControl control = DiffControl(form);
                Bentley.DesignSync.Interfaces.IObjectStatus profile = control.ObjectStatusCollection.Single();
                control.SetAcceptState(profile.ECKey, Bentley.DesignSync.Interfaces.AcceptState.Rejected);
                // The change is read back from the same status object the control listed.
                Assert.Equal(Bentley.DesignSync.Interfaces.AcceptState.Rejected, profile.AcceptedState);
            }
        }
    }

    [Fact]
    public void Push_InstanceThatFailsToWrite_IsLoggedAndGivesExitCode3()
    {
        // The consensus's schema lacks the terrain surface class that the application adds.
        string app = Repo("road.dgn", Road + Inst("TerrainSurface", "t1", "Ground"));
        string icm = Consensus("road.icm.dgn", Road);
        // Deletes the TerrainSurface class definition from the consensus's embedded schema.
        // Singleline lets '.' cross line breaks, and the lazy '*?' stops at the first closing
        // ECClass tag.
        File.WriteAllText(icm, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(icm), "<ECClass typeName=\"TerrainSurface\".*?</ECClass>", "", System.Text.RegularExpressions.RegexOptions.Singleline));
        CivilDifferencingNavigatorClass navigator = new CivilDifferencingNavigatorClass(new ParseArgs { AppRepoFile = app, IcmRepoFile = icm }, new ListBox());
        string[] errors = null;
        OnDialog<FormDifferencingNavigator>(d =>
        {
            OnDialog<Bentley.DesignSync.Controls.CommitMessage>(m =>
            {
                OnDialog<CommitErrorLog>(log => { errors = All(log).OfType<ListBox>().Single().Items.Cast<string>().ToArray(); log.Close(); });
                m.CommitMessageText = "Ground";
                m.AcceptButton.PerformClick();
            });
            DiffControl(d).AcceptChangesButton.PerformClick();
        });
        Assert.True(navigator.UpdateConsensusRepository());
        Assert.Equal(3, Program.ExitCode);
        // Exactly one error line, for the instance whose class the consensus lacks.
        Assert.EndsWith(" - Class TerrainSurface is not in the repository's schemas", errors.Single());
    }

    [Fact]
    public void PullMode_WritesTheConsensusChangesIntoTheApplicationFile_AndEndsWithExitCode1()
    {
        // ">Main<" matches only the Name text that is exactly "Main", so "Main 3d" and "Main
        // profile" keep their names.
        string app = Repo("road.dgn", Road), icm = Consensus("road.icm.dgn", Road.Replace(">Main<", ">Main street<"));
        // Queued before the constructor, because in pull mode the constructor itself opens the
        // differencing dialog.
        OnDialog<FormDifferencingNavigator>(d => DiffControl(d).AcceptChangesButton.PerformClick());
        CivilDifferencingNavigatorClass navigator = new CivilDifferencingNavigatorClass(new ParseArgs(new[] { "/mode:pull", "/app:" + app, "/icm:" + icm }), new ListBox());
        // The pull ends by posting a quit; the sink dialog absorbs it.
        AbsorbQuit();
        Assert.Equal(1, Program.ExitCode);
        Assert.False(navigator.LocalConnection.IsOpen);
        // The application file now holds the consensus's name under its own id "a1".
        Assert.Equal("Main street", Bentley.ECSystem.Repository.RepositoryFile.Load(app).Find("a1")["Name"].StringValue);
    }

    [Fact]
    public void RevisionManagement_ListsTheRevisions_AndShowsARevisionsChanges()
    {
        // The application lengthens a1 to 130, so the push has exactly one change.
        string app = Repo("road.dgn", Road.Replace(Line(100), Line(130))), icm = Consensus("road.icm.dgn", Road);
        CivilDifferencingNavigatorClass navigator = new CivilDifferencingNavigatorClass(new ParseArgs { AppRepoFile = app, IcmRepoFile = icm }, new ListBox());
        OnDialog<FormDifferencingNavigator>(d =>
        {
            OnDialog<Bentley.DesignSync.Controls.CommitMessage>(m => { m.CommitMessageText = "Longer"; m.AcceptButton.PerformClick(); });
            DiffControl(d).AcceptChangesButton.PerformClick();
        });
        navigator.UpdateConsensusRepository();
        // Reopens the consensus so the revision list includes the push just written.
        navigator.OpenConsensusRepository(icm);

        string[] revisions = null, changes = null;
        OnDialog<AuditTrailUI>(ui =>
        {
            Bentley.DesignSync.DesignViewer.AuditTrailControl trail = All(ui).OfType<Bentley.DesignSync.DesignViewer.AuditTrailControl>().Single();
            revisions = trail.Revisions.Select(r => r.Revision + " " + r.Message).ToArray();
            OnDialog<FormDifferencingNavigator>(d =>
            {
                changes = DiffControl(d).DisplayedItems.Select(o => o.ECKey + " " + d.Text).ToArray();
                DiffControl(d).RejectChangesButton.PerformClick();
            });
            // Opens revision 0's changes; the inner handler reads them and rejects to close that
            // dialog.
            trail.ShowRevision(0);
            ui.Close();
        });
        navigator.RevisionManagement();
        // The history starts empty, so the push is revision 0 with its commit message.
        Assert.Equal(new[] { "0 Longer" }, revisions);
        // Only the lengthened alignment appears, shown in a dialog with the revision-data title.
        Assert.Equal(new[] { "Alignment:S-a1 Civil Design Synchronization Navigator - Revision Data" }, changes);
    }

    [Fact]
    public void UpdateApplicationRepositoryMenu_EnablesExitAndRead_WhichEndsWithExitCode1()
    {
        // The consensus renames the Main profile, so pulling changes p1 in the application file.
        string app = Repo("road.dgn", Road), icm = Consensus("road.icm.dgn", Road.Replace(">Main profile<", ">Main grade<"));
        using (CivilDifferencingNavigatorForm form = new CivilDifferencingNavigatorForm(new ParseArgs(new[] { "/app:" + app, "/icm:" + icm })))
        {
            form.Show();
            ToolStripMenuItem exitAndRead = Menu(form, "&File", "&Exit and Read Application Repository");
            // Stays disabled until the application repository has been updated.
            Assert.False(exitAndRead.Enabled);
            OnDialog<FormDifferencingNavigator>(d => DiffControl(d).AcceptChangesButton.PerformClick());
            Menu(form, "&Design Synchronization", "Update &Application Repository").PerformClick();
            Assert.Equal("Main grade", Bentley.ECSystem.Repository.RepositoryFile.Load(app).Find("p1")["Name"].StringValue);
            Assert.True(exitAndRead.Enabled);
            exitAndRead.PerformClick();
            AbsorbQuit();
            // Exit and Read ends with exit code 1, the same code pull mode gives.
            Assert.Equal(1, Program.ExitCode);
        }
    }

    [Fact]
    public void GeometryTreeView_DescribesAnArcAndASpiral()
    {
        // Maps each element's displayLabel to its text. A Point element's child texts are joined
        // with spaces, so the PI reads "x y z".
        Func<IGeometry, Dictionary<string, string>> describe = g =>
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            System.Xml.XmlElement root = doc.CreateElement("Geometry");
            doc.AppendChild(root);
            GeometryTreeViewContentProvider.GetTreeViewContent(g, doc, root, "Alignment");
            return root.ChildNodes.Cast<System.Xml.XmlElement>().ToDictionary(e => e.GetAttribute("displayLabel"),
                e => e.Name == "Point" ? string.Join(" ", e.ChildNodes.Cast<System.Xml.XmlElement>().Select(c => c.InnerText)) : e.InnerText);
        };
        // A quarter circle of radius 50 about the origin, from (50,0) to (0,50).
        Dictionary<string, string> arc = describe(new CircularArc(new DPoint3d(0, 0, 0), 50, Angle.FromRadians(0), Angle.FromRadians(Math.PI / 2)));
        // The tangents at (50,0) and (0,50) meet at (50,50). The tangent is 50·tan 45° = 50, the
        // chord 2·50·sin 45° = 70.710678, and the length 50·π/2 = 78.539816.
        Assert.Equal("50.000000 50.000000 0.000000", arc["PI Point"]);
        Assert.Equal("50.000000m", arc["Tangent"]);
        Assert.Equal("70.710678m", arc["Chord"]);
        Assert.Equal("78.539816m", arc["Length"]);
        // An arc length of 100 on radius 50 subtends 2 rad, which is 114.591559°.
        Assert.StartsWith("114.591559", arc["Degree of Curve - Arc"]);
        // A clothoid from a straight into a radius of 100 over 50: it turns 0.25 rad.
        Dictionary<string, string> spiral = describe(new TransitionSpiral(new DPoint3d(0, 0, 0), Angle.FromRadians(0), 0, 100, 50, 1));
        // The turn of 0.25 rad is 14.323945°. Xs = 50·(1 − 0.25²/10 + 0.25⁴/216) = 49.688403 and
        // Ys = 50·(0.25/3 − 0.25³/42 + …) = 4.148102.
        Assert.StartsWith("14.323945", spiral["End Direction"]);
        Assert.Equal("49.688403m", spiral["Xs"]);
        Assert.Equal("4.148102m", spiral["Ys"]);
    }
}
