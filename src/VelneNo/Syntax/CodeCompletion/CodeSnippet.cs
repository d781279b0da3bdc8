using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using VelneNo.Common;
using VelneNo.Syntax.CodeCompletion;
using VelneNo.Syntax.Serialization;

namespace VelneNo.Syntax.CodeCompletion
{
  /// <summary>
  /// Implements the ICodeSnippetDeclaration interface.
  /// </summary>
  [ComVisible(true)]
  public class CodeSnippetDeclaration : ICodeSnippetDeclaration
  {
    /// <summary>
    /// Override the OnSnippetLiteralsChanged method to respond to changes in the
    /// Literal array.
    /// </summary>
    protected virtual void OnSnippetLiteralsChanged()
    {
    }

    /// <summary>
    /// Override the OnSnippetObjectsChanged method to respond to changes in the
    /// Objects array.
    /// </summary>
    protected virtual void OnSnippetObjectsChanged()
    {
    }

    /// <summary>
    /// Both collections are created once per declaration and have no setter. Callers change their
    /// contents, never replace them.
    /// </summary>
    private ICodeSnippetLiterals literals = (ICodeSnippetLiterals)new CodeSnippetLiterals();
    private ICodeSnippetObjects objects = (ICodeSnippetObjects)new CodeSnippetObjects();

    /// <summary>
    /// Default constructor for the CodeSnippetDeclaration class.
    /// </summary>
    public CodeSnippetDeclaration() : base() {}

    /// <summary>Gets the Literals member of this declaration.</summary>
    /// <returns>
    /// Returns an <see cref="Category">ICodeSnippetLiterals</see> collection.
    /// </returns>
    public virtual ICodeSnippetLiterals Literals
    {
      get
      {
        return literals;
      }
    }

    /// <summary>Gets the Objects member of this declaration.</summary>
    /// <remarks>
    /// This property returns a <see cref="Category">ICodeSnippetObjects</see> collection.
    /// </remarks>
    public virtual ICodeSnippetObjects Objects
    {
      get
      {
        return objects;
      }
    }

    /// <summary>
    /// Gets or sets the SerializationInfo member of this declaration.
    /// </summary>
    /// <remarks>
    /// This property returns a <see cref="Category">XmlCodeSnippetDeclarationInfo</see> object.
    /// </remarks>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ISerializationInfo SerializationInfo
    {
      get
      {
        // The getter builds a new info object on every read. Callers that hold one and then change
        // this object see the info bound to the live instance, not a snapshot copy of the values.
        return (ISerializationInfo)(new XmlCodeSnippetDeclarationInfo((ICodeSnippetDeclaration)this));
      }
      set
      {
        // The setter does not keep the value. It has the info object apply its data onto this
        // instance. A null value throws a NullReferenceException.
        value.FixupReferences((object)this);
      }
    }

    /// <summary>
    /// CompareTo is not implemented, and always throws an exception.
    /// </summary>
    public virtual int CompareTo(object value)
    {
      throw new ArgumentException();
    }
  }

  /// <summary>
  /// Implements the ICodeSnippetDeclarations interface.
  /// </summary>
  [ComVisible(true)]
  public class CodeSnippetDeclarations : List<ICodeSnippetDeclaration>, ICodeSnippetDeclarations
  {
    /// <summary>
    /// Default constructor for the CodeSnippetDeclarations class.
    /// </summary>
    public CodeSnippetDeclarations() : base() {}

    /// <summary>
    /// AddDeclaration adds a new declaration to the end of the collection.
    /// </summary>
    /// <remarks>
    /// This method returns a <see cref="Category">ICodeSnippetDeclaration</see> interface reference to the
    /// newly added declaration.
    /// </remarks>
    public virtual ICodeSnippetDeclaration AddDeclaration()
    {
      ICodeSnippetDeclaration result_decl = (ICodeSnippetDeclaration)(new CodeSnippetDeclaration());
      base.Add(result_decl);
      return result_decl;
    }

    /// <summary>
    /// InsertDeclaration inserts a new declaration to the specified index.
    /// </summary>
    /// <remarks>
    /// <p>
    /// The index parameter specifies the zero-origin index where the declaration will
    /// be inserted.
    /// </p>
    /// <p>
    /// This method returns a <see cref="Category">ICodeSnippetDeclaration</see> interface reference to the
    /// newly added declaration.
    /// </p>
    /// </remarks>
    public virtual ICodeSnippetDeclaration InsertDeclaration(int index)
    {
      ICodeSnippetDeclaration result_decl = (ICodeSnippetDeclaration)(new CodeSnippetDeclaration());
      // List.Insert accepts 0 through Count, where Count appends. Any other index throws
      // ArgumentOutOfRangeException, and nothing is added.
      base.Insert(index, result_decl);
      return result_decl;
    }
  }

  /// <summary>
  /// Implements the ICodeSnippetImport interface.
  /// </summary>
  [ComVisible(true)]
  public class CodeSnippetImport : ICodeSnippetImport
  {
    /// <summary>
    /// Override the OnNamespaceChanged method to respond to changes in the Namespace
    /// property value.
    /// </summary>
    protected virtual void OnNamespaceChanged()
    {
    }

    private string nspace = string.Empty;

    /// <summary>
    /// Default constructor for the CodeSnippetImport class.
    /// </summary>
    public CodeSnippetImport() : base() {}

    /// <summary>Gets or sets the Namespace value of this import.</summary>
    /// <remarks>
    /// This property contains the name of the namespace to import.
    /// </remarks>
    /// <value>Returns a <see cref="Category">String</see> value.</value>
    public virtual string Namespace
    {
      get
      {
        return nspace;
      }
      set
      {
        // The change hook fires only when the value actually differs, by ordinal string equality.
        // Assigning the same text twice raises it once, and null is accepted.
        if (nspace != value)
        {
          nspace = value;
          OnNamespaceChanged();
        }
      }
    }

    /// <summary>
    /// Gets or sets the SerializationInfo member of this import.
    /// </summary>
    /// <remarks>
    /// This property returns a <see cref="Category">XmlCodeSnippetImportInfo</see> object.
    /// </remarks>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ISerializationInfo SerializationInfo
    {
      get
      {
        return (ISerializationInfo)(new XmlCodeSnippetImportInfo((ICodeSnippetImport)this));
      }
      set
      {
        // This works like the declaration setter: the value is applied to this import and not
        // stored.
        value.FixupReferences((object)this);
      }
    }

    /// <summary>
    /// CompareTo compares the namespace names of two imports, ignoring case.
    /// </summary>
    public virtual int CompareTo(object value)
    {
      if (value is ICodeSnippetImport)
      {
        // The comparison uses the current culture and ignores case. For example, "System.IO"
        // against "system.io" gives 0. It reads the other object's Namespace property, so an
        // override of that property is honoured.
        return string.Compare(nspace, ((ICodeSnippetImport)value).Namespace, true);
      }
      // Any argument that is not an import throws, including null, because "is" is false for null.
      throw new ArgumentException();
    }
  }

  /// <summary>
  /// Implements the ICodeSnippetImports interface.
  /// </summary>
  [ComVisible(true)]
  public class CodeSnippetImports : List<ICodeSnippetImport>, ICodeSnippetImports
  {
    /// <summary>
    /// Default constructor for the CodeSnippetImports class.
    /// </summary>
    public CodeSnippetImports() : base() {}

    /// <summary>
    /// AddImport adds a new import to the end of the collection.
    /// </summary>
    /// <remarks>
    /// This method returns a <see cref="Category">ICodeSnippetImport</see> interface reference to the
    /// newly added import.
    /// </remarks>
    public virtual ICodeSnippetImport AddImport()
    {
      ICodeSnippetImport result_decl = (ICodeSnippetImport)(new CodeSnippetImport());
      base.Add(result_decl);
      return result_decl;
    }

    /// <summary>
    /// InsertImport inserts a new import to the specified index.
    /// </summary>
    /// <remarks>
    /// <p>
    /// The index parameter specifies the zero-origin index where the import will
    /// be inserted.
    /// </p>
    /// <p>
    /// This method returns a <see cref="Category">ICodeSnippetImport</see> interface reference to the
    /// newly added import.
    /// </p>
    /// </remarks>
    public virtual ICodeSnippetImport InsertImport(int index)
    {
      ICodeSnippetImport result_decl = (ICodeSnippetImport)(new CodeSnippetImport());
      // The valid index range is 0 through Count, the same as InsertDeclaration.
      base.Insert(index, result_decl);
      return result_decl;
    }
  }

  /// <summary>
  /// Implements the ICodeSnippetLiterals interface.
  /// </summary>
  [ComVisible(true)]
  public class CodeSnippetLiterals : List<ICodeSnippetLiteral>, ICodeSnippetLiterals
  {
    /// <summary>
    /// Default constructor for the CodeSnippetLiterals class.
    /// </summary>
    public CodeSnippetLiterals() : base() {}

    /// <summary>
    /// AddLiteral adds a new literal to the end of the collection.
    /// </summary>
    /// <remarks>
    /// This method returns a <see cref="Category">ICodeSnippetLiteral</see> interface reference to the
    /// newly added literal.
    /// </remarks>
    public virtual ICodeSnippetLiteral AddLiteral()
    {
      ICodeSnippetLiteral result_decl = (ICodeSnippetLiteral)(new CodeSnippetLiteral());
      base.Add(result_decl);
      return result_decl;
    }

    /// <summary>
    /// InsertLiteral inserts a new literal to the specified index.
    /// </summary>
    /// <remarks>
    /// <p>
    /// The index parameter specifies the zero-origin index where the literal will
    /// be inserted.
    /// </p>
    /// <p>
    /// This method returns a <see cref="Category">ICodeSnippetLiteral</see> interface reference to the
    /// newly added literal.
    /// </p>
    /// </remarks>
     public virtual ICodeSnippetLiteral InsertLiteral(int index)
    {
      ICodeSnippetLiteral result_decl = (ICodeSnippetLiteral)(new CodeSnippetLiteral());
      // The valid index range is 0 through Count, the same as InsertDeclaration.
      base.Insert(index, result_decl);
      return result_decl;
    }
  }

  /// <summary>
  /// Implements the ICodeSnippetMembers interface.
  /// </summary>
  [ComVisible(true)]
  public class CodeSnippetMembers : CodeCompletionProvider, ICodeSnippetMembers
  {
    private ICodeSnippetMember parent;

    /// <summary>
    /// Overriding the GetXmlType method allows you to customize the serialization
    /// of this class by having this method return a serialization object that is
    /// specialized to serialize this class and all of its references in an optimal
    /// fashion.
    /// </summary>
    protected override System.Type GetXmlType()
    {
      return typeof(XmlCodeSnippetMembersInfo);
    }

    /// <summary>
    /// Override the OnParentChanged method to respond to changes in the
    /// Parent property.
    /// </summary>
    protected virtual void OnParentChanged()
    {
    }

    /// <summary>
    /// Default constructor for the CodeSnippetMembers class.
    /// </summary>
    public CodeSnippetMembers() : base()
    {
      // These defaults are set in the parameterless constructor. The parent overload chains to it,
      // so both paths start with indenting off and the same edit field.
      this.UseIndent = false;
      this.EditField = StringConsts.CodeSnippetsEditField;
    }

    /// <summary>
    /// Constructor for the CodeSnippetMembers class.
    /// </summary>
    public CodeSnippetMembers(ICodeSnippetMember parent) : this()
    {
      // This runs after this() completes, so the defaults are already in place when the parent is
      // stored.
      this.parent = parent;
    }

    /// <summary>
    /// AddSnippetMember adds a new member to the end of the collection.
    /// </summary>
    /// <remarks>
    /// This method returns a <see cref="Category">ICodeSnippetMember</see> interface reference to the
    /// newly added member.
    /// </remarks>
    public virtual ICodeSnippetMember AddSnippetMember()
    {
      // The new member is created with this list as its owner before it is added.
      ICodeSnippetMember result_comp = (ICodeSnippetMember)(new CodeSnippetMember((ICodeSnippetMembers)this));
      base.Add((ICodeCompletionProviderItem)result_comp);
      return result_comp;
    }

    /// <summary>
    /// InsertSnippetMember inserts a new member to the specified index.
    /// </summary>
    /// <remarks>
    /// <p>
    /// The index parameter specifies the zero-origin index where the member will
    /// be inserted.
    /// </p>
    /// <p>
    /// This method returns a <see cref="Category">ICodeSnippetMember</see> interface reference to the
    /// newly added member.
    /// </p>
    /// </remarks>
    public virtual ICodeSnippetMember InsertSnippetMember(int index)
    {
      ICodeSnippetMember result_comp = (ICodeSnippetMember)(new CodeSnippetMember((ICodeSnippetMembers)this));
      base.Insert(index, (ICodeCompletionProviderItem)result_comp);
      return result_comp;
    }

    /// <summary>
    /// Gets or sets the Parent member of this member list.
    /// </summary>
    /// <remarks>
    /// This property returns a <see cref="Category">ICodeSnippetMember</see> interface reference that
    /// references the parent object of this member list object.
    /// </remarks>
    public virtual ICodeSnippetMember Parent
    {
      get
      {
        return parent;
      }
      set
      {
        // The comparison is by reference, so assigning the same parent again does not raise
        // OnParentChanged.
        if (parent != value)
        {
          parent = value;
          OnParentChanged();
        }
      }
    }

    /// <summary>
    /// Gets the snippet member contained at the specified index in this collection.
    /// </summary>
    /// <remarks>
    /// Because the inherited item type is ICodeCompletionProviderItem, we need a new
    /// member that returns a reference to the ICodeSnippetMember interface being stored
    /// in this list.
    /// </remarks>
    public new ICodeSnippetMember this[int index]
    {
      get
      {
        // The cast uses "as", so an item that is not an ICodeSnippetMember reads as null rather
        // than throwing.
        return base[index] as ICodeSnippetMember;
      }
      set
      {
        base[index] = (ICodeCompletionProviderItem)value;
      }
    }

    /// <summary>
    /// OnClosePopup override support replacing the SnippetMembers with the snippets
    /// for those snippets that have them.
    /// </summary>
    public override void OnClosePopup(object sender, ClosingEventArgs e)
    {
      // Only an accepted close with a selection inside the list drills down. A cancelled popup, or
      // a SelIndex of -1 or past Count, leaves the event as the caller sent it.
      if (e.Accepted && SelIndex >= 0 && SelIndex < Count)
      {
        // The provider on the event is replaced by the selected member's nested list, so the popup
        // can reopen one level deeper rather than insert text.
        e.Provider = this[SelIndex].SnippetsAndMembers;
        // Handled is set only when the nested list has entries. An empty group leaves it false, so
        // closing on that group is treated as an ordinary close.
        e.Handled = e.Provider.Count > 0;
      }

      // The base handler always runs after the swap, so it sees the nested provider when one was
      // chosen.
      base.OnClosePopup(sender, e);
    }

    /// <summary>
    /// Returns the cached image index value for the item at the specified index.
    /// </summary>
    public override int GetImageIndex(int index)
    {
      // This depends on every item being an ICodeSnippetMember, since the indexer yields null
      // otherwise.
      return this[index].ImageIndex;
    }

    /// <summary>
    /// Overridden support to answer queries about presence of a snippet with a shortcut.
    /// </summary>
    /// <remarks>
    /// Used internally by the editor to have the provider look for a snippet with a specific shortcut.
    /// </remarks>
    public virtual ICodeSnippet FindByShortcut(string shortcut, bool caseSensitive)
    {
      // This is a depth-first search in list order, and the first hit wins. If two members hold
      // the same shortcut, the one nearer the top is returned. An empty list returns null.
      foreach (ICodeSnippetMember comp in this)
      {
        // Each member's own snippets are searched before its nested members, so a direct snippet
        // beats one deeper in the same group.
        ICodeSnippet result = comp.Snippets.FindByShortcut(shortcut, caseSensitive);
        if (result != null)
          return result;

        // This recurses into the nested list, which may itself contain further groups.
        result = comp.Members.FindByShortcut(shortcut, caseSensitive);
        if (result != null)
          return result;
      }

      return null;
    }

    /// <summary>
    /// Returns the value of the UseIndent property of this member list.
    /// </summary>
    public virtual bool ShouldIndent(ICodeSnippet snippet)
    {
      // The snippet argument is not consulted. Every snippet gets the list-wide setting, which the
      // constructor sets to false.
      return UseIndent;
    }

    /// <summary>
    /// The default implementation of ColumnVisible.
    /// </summary>
    public override bool ColumnVisible(int column)
    {
      return true;
    }

    /// <summary>
    /// Returns the text of a particular column and row index for display.
    /// </summary>
    public override string GetColumnText(int index, int column)
    {
      // Only column 0 carries text, which matches ColumnCount returning 1. Any other column index
      // yields an empty string instead of throwing.
      if (column != 0)
        return string.Empty;

      return GetName(index);
    }

    /// <summary>
    /// Returns an empty string.
    /// </summary>
    public override string GetText(int index)
    {
      return string.Empty;
    }

    /// <summary>
    /// Returns the name of a specific item at the specified index.
    /// </summary>
    /// <remarks>
    /// Calls the Name property for the ICodeSnippetMember object at the specified index.
    /// </remarks>
    public override string GetName(int index)
    {
      // This has the same dependency as GetImageIndex: the item at index must be an
      // ICodeSnippetMember.
      return this[index].Name;
    }

    /// <summary>
    /// Returns the parent of this provider.
    /// </summary>
    /// <remarks>
    /// Returns the Parent member's Parent member, allowing nested snippets
    /// to use the provider they're bound to.
    /// </remarks>
    public override ICodeCompletionProvider GetParent()
    {
      if (parent == null)
        return null;

      // This hands back the provider that the parent member reports as its Parent, not the member
      // itself. A nested list therefore resolves to the level above its owning member. A top-level
      // list with no parent yields null.
      return parent.Parent;
    }

    /// <summary>
    /// The ColumnCount member esposed for this provider.  It returns 1.
    /// </summary>
    public override Int32 ColumnCount
    {
      get
      {
        return 1;
      }
    }

    /// <summary>
    /// The set of icons to be used with this provider.
    /// </summary>
    public override ImageList Images
    {
      get
      {
        // Return the snippets parent's images if we don't have any.
        if (base.Images == null)
        {
          // Images fall back up the chain. Each level asks its own parent, so the nearest ancestor
          // with an ImageList supplies the icons. If no level has one, the result is null.
          if (GetParent() == null)
            return null;

          // GetParent is evaluated again here rather than cached. The result is the same as in the
          // check above, since it depends only on the parent field.
          return GetParent().Images;
        }

        return base.Images;
      }
      set
      {
        // Only this level is set. Setting null turns the fallback to the parent's images back on.
        base.Images = value;
      }
    }

    /// <summary>
    /// The path name for the edited version of this member list.
    /// </summary>
    /// <remarks>
    /// The EditPath property contains the XML path string that points to this
    /// member list in an XML file.  This data is used during marshaling to provide a
    /// URI for an edit mode editor to use when editing the list.
    /// </remarks>
    public override string EditPath
    {
      get
      {
        // A list with no owning member has no XML location of its own, so it reports an empty
        // path.
        if (parent == null)
          return string.Empty;

        // A nested list shares its owner's path rather than adding a segment of its own.
        return parent.EditPath;
      }
    }

    /// <summary>
    /// Returns a serialization interface to use to serialize this member list.
    /// </summary>
    /// <remarks>This member comes from the ISerializable interface.</remarks>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override ISerializationInfo SerializationInfo
    {
      get
      {
        return (ISerializationInfo)(new XmlCodeSnippetMembersInfo((ICodeSnippetMembers)this));
      }
      set
      {
        // This works like the other setters: the info applies itself to this list and is
        // discarded.
        value.FixupReferences((object)this);
      }
    }

    void ICodeCompletionProvider.Sort()
    {
      base.Sort();
    }

    void ICodeCompletionProvider.Sort(IComparer<ICodeCompletionProviderItem> comparer)
    {
      base.Sort(comparer);
    }
  }

  /// <summary>
  /// Implements the ICodeSnippetObject interface.
  /// </summary>
  [ComVisible(true)]
  public class CodeSnippetObject : CodeSnippetLiteral, ICodeSnippetObject
  {
    /// <summary>
    /// Default constructor for the CodeSnippetObject class.
    /// </summary>
    public CodeSnippetObject() : base() {}
  }

  /// <summary>
  /// Implements the ICodeSnippetObjects interface.
  /// </summary>
  [ComVisible(true)]
  public class CodeSnippetObjects : List<ICodeSnippetObject>, ICodeSnippetObjects
  {
    /// <summary>
    /// AddObject adds a new object to the end of the collection.
    /// </summary>
    /// <remarks>
    /// This method returns a <see cref="Category">ICodeSnippetObject</see> interface reference to the
    /// newly added object.
    /// </remarks>
    public virtual ICodeSnippetObject AddObject()
    {
      ICodeSnippetObject result_decl = (ICodeSnippetObject)(new CodeSnippetObject());
      base.Add(result_decl);
      return result_decl;
    }

    /// <summary>
    /// InsertObject inserts a new object to the specified index.
    /// </summary>
    /// <remarks>
    /// <p>
    /// The index parameter specifies the zero-origin index where the object will
    /// be inserted.
    /// </p>
    /// <p>
    /// This method returns a <see cref="Category">ICodeSnippetObject</see> interface reference to the
    /// newly added object.
    /// </p>
    /// </remarks>
    public virtual ICodeSnippetObject InsertObject(int index)
    {
      ICodeSnippetObject result_decl = (ICodeSnippetObject)(new CodeSnippetObject());
      // The valid index range is 0 through Count, the same as InsertDeclaration.
      base.Insert(index, result_decl);
      return result_decl;
    }
  }

  /// <summary>
  /// Implements the ICodeSnippetReference interface.
  /// </summary>
  [ComVisible(true)]
  public class CodeSnippetReference : ICodeSnippetReference
  {
    /// <summary>
    /// Override the OnAssemblyChanged method to respond to changes in the Assembly
    /// property value.
    /// </summary>
    protected virtual void OnAssemblyChanged()
    {
    }

    /// <summary>
    /// Override the OnUrlChanged method to respond to changes in the Url
    /// property value.
    /// </summary>
    protected virtual void OnUrlChanged()
    {
    }

    private string assembly = string.Empty;
    private string url = string.Empty;

    /// <summary>
    /// Default constructor for the CodeSnippetReference class.
    /// </summary>
    public CodeSnippetReference() : base() {}

    /// <summary>Gets or sets the Assembly value of this reference.</summary>
    /// <remarks>
    /// This property contains the name of the assembly to add to the list of
    /// references.
    /// </remarks>
    /// <value>Returns a <see cref="Category">String</see> value.</value>
    public virtual string Assembly
    {
      get
      {
        return assembly;
      }
      set
      {
        // The hook fires only on a real change. Null may be stored in place of the empty default.
        if (assembly != value)
        {
          assembly = value;
          OnAssemblyChanged();
        }
      }
    }

    /// <summary>Gets or sets the Url value of this reference.</summary>
    /// <remarks>
    /// This property contains the URL value for the reference to create, if any.
    /// </remarks>
    public virtual string Url
    {
      get
      {
        return url;
      }
      set
      {
        // This follows the same rule as Assembly: OnUrlChanged fires only when the text differs.
        if (url != value)
        {
          url = value;
          OnUrlChanged();
        }
      }
    }

    /// <summary>
    /// Gets or sets the SerializationInfo member of this reference.
    /// </summary>
    /// <remarks>
    /// This property returns a <see cref="Category">XmlCodeSnippetReferenceInfo</see> object.
    /// </remarks>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ISerializationInfo SerializationInfo
    {
      get
      {
        return (ISerializationInfo)(new XmlCodeSnippetReferenceInfo((ICodeSnippetReference)this));
      }
      set
      {
        // This works like the other setters: the info applies itself to this reference and is
        // discarded.
        value.FixupReferences((object)this);
      }
    }

    /// <summary>
    /// CompareTo compares the assembly names of two references, ignoring case.
    /// </summary>
    public virtual int CompareTo(object value)
    {
      if (value is ICodeSnippetReference)
      {
        // The comparison uses the current culture and ignores case, on the Assembly values. For
        // example, "System.Xml" against "SYSTEM.XML" gives 0.
        return string.Compare(assembly, ((ICodeSnippetReference)value).Assembly, true);
      }
      // Null or a non-reference argument throws, as in CodeSnippetImport.CompareTo.
      throw new ArgumentException();
    }
  }

  /// <summary>
  /// Implements the ICodeSnippetReferences interface.
  /// </summary>
  [ComVisible(true)]
  public class CodeSnippetReferences : List<ICodeSnippetReference>, ICodeSnippetReferences
  {
    /// <summary>
    /// Default constructor for the CodeSnippetReferences class.
    /// </summary>
    public CodeSnippetReferences() : base() {}

    /// <summary>
    /// AddReference adds a new reference to the end of the collection.
    /// </summary>
    /// <remarks>
    /// This method returns a <see cref="Category">ICodeSnippetReference</see> interface reference to the
    /// newly added reference.
    /// </remarks>
    public virtual ICodeSnippetReference AddReference()
    {
      ICodeSnippetReference result_decl = (ICodeSnippetReference)(new CodeSnippetReference());
      base.Add(result_decl);
      return result_decl;
    }

    /// <summary>
    /// InsertReference inserts a new reference to the specified index.
    /// </summary>
    /// <remarks>
    /// <p>
    /// The index parameter specifies the zero-origin index where the reference will
    /// be inserted.
    /// </p>
    /// <p>
    /// This method returns a <see cref="Category">ICodeSnippetReference</see> interface reference to the
    /// newly added reference.
    /// </p>
    /// </remarks>
    public virtual ICodeSnippetReference InsertReference(int index)
    {
      ICodeSnippetReference result_decl = (ICodeSnippetReference)(new CodeSnippetReference());
      // The valid index range is 0 through Count, the same as InsertDeclaration.
      base.Insert(index, result_decl);
      return result_decl;
    }
  }
}
