// Stand-in for NuDoq (the XML documentation model and its visitor), which is not served. Only the
// elements and visits the Timing Lab's text extractors use are here; a container element visits
// its children in order.
using System.Collections.Generic;

namespace NuDoq
{
    public abstract class Element
    {
        readonly List<Element> elements = new List<Element>();

        protected Element(IEnumerable<Element> children)
        {
            if (children != null)
                elements.AddRange(children);
        }

        public IEnumerable<Element> Elements
        {
            get { return elements; }
        }

        public abstract void Accept(Visitor visitor);
    }

    public class Member : Element
    {
        public Member(string id, IEnumerable<Element> children) : base(children) { Id = id; }
        public string Id { get; private set; }
        public override void Accept(Visitor visitor) { visitor.VisitMember(this); }
    }

    public class Summary : Element
    {
        public Summary(IEnumerable<Element> children) : base(children) { }
        public override void Accept(Visitor visitor) { visitor.VisitSummary(this); }
    }

    public class Remarks : Element
    {
        public Remarks(IEnumerable<Element> children) : base(children) { }
        public override void Accept(Visitor visitor) { visitor.VisitRemarks(this); }
    }

    public class Example : Element
    {
        public Example(IEnumerable<Element> children) : base(children) { }
        public override void Accept(Visitor visitor) { visitor.VisitExample(this); }
    }

    public class Para : Element
    {
        public Para(IEnumerable<Element> children) : base(children) { }
        public override void Accept(Visitor visitor) { visitor.VisitPara(this); }
    }

    public class Text : Element
    {
        public Text(string content) : base(null) { Content = content; }
        public string Content { get; private set; }
        public override void Accept(Visitor visitor) { visitor.VisitText(this); }
    }

    public class C : Element
    {
        public C(string content) : base(null) { Content = content; }
        public string Content { get; private set; }
        public override void Accept(Visitor visitor) { visitor.VisitC(this); }
    }

    public class Code : Element
    {
        public Code(string content) : base(null) { Content = content; }
        public string Content { get; private set; }
        public override void Accept(Visitor visitor) { visitor.VisitCode(this); }
    }

    public class See : Element
    {
        public See(string cref, IEnumerable<Element> children) : base(children) { Cref = cref; }
        public string Cref { get; private set; }
        public override void Accept(Visitor visitor) { visitor.VisitSee(this); }
    }

    public class SeeAlso : Element
    {
        public SeeAlso(string cref, IEnumerable<Element> children) : base(children) { Cref = cref; }
        public string Cref { get; private set; }
        public override void Accept(Visitor visitor) { visitor.VisitSeeAlso(this); }
    }

    public abstract class Visitor
    {
        protected void VisitElements(Element element)
        {
            foreach (Element child in element.Elements)
                child.Accept(this);
        }

        public virtual void VisitMember(Member member) { VisitElements(member); }
        public virtual void VisitSummary(Summary summary) { VisitElements(summary); }
        public virtual void VisitRemarks(Remarks remarks) { VisitElements(remarks); }
        public virtual void VisitExample(Example example) { VisitElements(example); }
        public virtual void VisitPara(Para para) { VisitElements(para); }
        public virtual void VisitText(Text text) { }
        public virtual void VisitC(C code) { }
        public virtual void VisitCode(Code code) { }
        public virtual void VisitSee(See see) { VisitElements(see); }
        public virtual void VisitSeeAlso(SeeAlso seeAlso) { VisitElements(seeAlso); }
    }
}
