using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using Helper = VelneNo.Syntax.Parsers.SyntaxParserConsts;

namespace VelneNo.Syntax.CodeCompletion
{
    [ComVisible(true)]
    public class JsRepository : CsRepository
    {
        public JsRepository(bool caseSensitive, VelneNo.Syntax.ISyntaxTree syntaxTree) : base(caseSensitive, syntaxTree)
        {
        }

        /// <summary>
        /// Fill all possible completion list members for the specified node at a position
        /// </summary>
        /// <param name="node">The current syntax node</param>
        /// <param name="position">The position at the syntax node</param>
        /// <param name="members">The list member provider instance</param>
        /// <param name="member">The arguments from the previous expression element if any</param>
        /// <param name="name">The active expression element name if any</param>
        /// <param name="scope">The member access scope for the list provider</param>
        /// <param name="selIndex">The index of the list items to be selected after the completion list popup is shown</param>
        public override void FillMembers(VelneNo.Syntax.ISyntaxNode node, Point position, IListMembers members, object member, string name, CodeCompletionScope scope, ref int selIndex)
        {
            // JavaScript completion never includes the Dictionary scope, whatever the caller
            // passes.
            base.FillMembers(node, position, members, member, name, scope & ~CodeCompletionScope.Dictionary, ref selIndex);
        }
    }

    [ComVisible(true)]
    public class VbRepository : ReflectionRepository
    {
        public VbRepository(bool caseSensitive, VelneNo.Syntax.ISyntaxTree syntaxTree) : base(caseSensitive, syntaxTree) 
        { 
        }

        /// <summary>
        /// Strips one enclosing pair of brackets only: "[x]" gives "x" and "[]" gives an empty
        /// string. s must not be null.
        /// </summary>
        protected string RemoveBrackets(string s)
        {
            if (s.StartsWith("[") && s.EndsWith("]"))
                return s.Substring(1, s.Length - 2);
            else
                return s;
        }

        protected override CodeCompletionScope GetValidScope()
        {
            return CodeCompletionScope.Protected | CodeCompletionScope.Friend;
        }

        /// <summary>
        /// Visual Basic keyword for virtual members.
        /// </summary>
        protected override string GetVirtualModifier()
        {
            return "overridable";
        }

        /// <summary>
        /// Runs when the popup closes after an override was offered. It replaces the whole current
        /// line, from column 0 to int.MaxValue on the start line, with the chosen member's template
        /// and asks for formatting. Nothing changes if the selection is out of range.
        /// </summary>
        protected virtual void CompleteBaseMember(object sender, ClosingEventArgs e)
        {
            if (e.Provider != null)
            {
                int sel = e.Provider.SelIndex;

                if (sel >= 0 && sel < e.Provider.Count)
                {
                    IListMember item = e.Provider[sel] as IListMember;
                    e.Text = item.GetTemplate(false);
                    e.StartPosition = new Point(0, e.StartPosition.Y);
                    e.EndPosition = new Point(int.MaxValue, e.StartPosition.Y);
                    e.UseFormat = true;
                }
            }
        }

        protected override string GetGenericArgs(string args, bool useDescription, bool useHtmlFormatting)
        {
            // Visual Basic generic syntax: args "T, U" give "(Of T, U)".
            return "(" + Parsers.VbLexerToken.Of.ToString() + " " + args + ")";
        }

        /// <summary>
        /// Retrieve the expression data type for the provided expression information
        /// </summary>
        /// <param name="types">The expression element type list</param>
        /// <param name="node">The expression syntax node</param>
        /// <param name="refNode">The referenced syntax node</param>
        /// <param name="position">The position of the expression</param>
        /// <param name="member">The prior expression element member</param>
        /// <param name="name">The name of the expression element item</param>
        /// <param name="scope">The data type code completion scope</param>
        /// <param name="arrayType">An associated array type if any</param>
        /// <param name="genericType">An associated generic type if any</param>
        /// <param name="pointerType">An associated pointer level</param>
        /// <returns></returns>
        protected override object GetExpressionType(IList<string> types, VelneNo.Syntax.ISyntaxNode node, VelneNo.Syntax.ISyntaxNode refNode, Point position, object member, string name, out CodeCompletionScope scope, out object arrayType, out object genericType, out int pointerType)
        {
            // Brackets are stripped so that an escaped identifier such as "[Error]" resolves as
            // "Error".
            return base.GetExpressionType(types, node, refNode, position, member, RemoveBrackets(name), out scope, out arrayType, out genericType, out pointerType);
        }

        protected override bool IsValidMemberAccessType(ISyntaxNode node, CodeCompletionScope scope)
        {
            // Every member access node is accepted, regardless of scope.
            return true;
        }

        /// <summary>
        /// Depth-first search for the first property whose modifier attribute is "default",
        /// compared case-insensitively. It descends only into Block children and returns null when
        /// none is found.
        /// </summary>
        protected virtual ISyntaxNode GetDefaultProperty(ISyntaxNode node)
        {
            ISyntaxNode result = null;

            if (node.HasChildren)
            {
                foreach (ISyntaxNode child in node.ChildList)
                {
                    switch (child.NodeType)
                    {
                        case (int)NetNodeType.PropertyDeclaration:
                            if (child.HasAttributes)
                            {
                                foreach (ISyntaxAttribute attrib in child.AttributeList)
                                    if (attrib.Name == NetNodeType.Modifier.ToString() && attrib.Value.ToString().ToLower() == "default")
                                        return child;
                            }

                            break;
                        case (int)NodeType.Block:
                            result = GetDefaultProperty(child);
                            if (result != null) return result;
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Only declaration nodes from the syntax tree are searched, and any other type object
        /// gives null.
        /// </summary>
        protected virtual ISyntaxNode GetDefaultProperty(object type)
        {
            if (type is ISyntaxNode && NETRepository.IsDeclarationNode((ISyntaxNode)type))
                return GetDefaultProperty((ISyntaxNode)type);
            return null;
        }

        /// <summary>
        /// Retrieve the expression data type for the specified syntax node at the provided position
        /// </summary>
        /// <param name="position">The position at the expression syntax node</param>
        /// <param name="node">The expression syntax node</param>
        /// <param name="refNode">The referenced syntax node</param>
        /// <param name="scope">The code completion scope for the expression data type</param>
        /// <param name="arrayType">An associated array type if any</param>
        /// <param name="genericType">An associated generic type if any</param>
        /// <param name="pointerType">An associated pointer level</param>
        /// <returns></returns>
        protected override object GetExpressionType(Point position, ISyntaxNode node, ISyntaxNode refNode, out CodeCompletionScope scope, out object arrayType, out object genericType, out int pointerType)
        {
            // In Visual Basic, parentheses serve both calls and indexing, so an invocation may
            // mean an element access. A generic type with no array type gives an element access,
            // an array type gives its element type, and otherwise the type's Default property, if
            // any, supplies the result. Scope is then forced to Instance, overriding what
            // GetChildType set. With no children, the node falls through to the base lookup.
            switch ((NetNodeType)node.NodeType)
            {
                case NetNodeType.InvocationExpression:
                    if (node.HasChildren)
                    {
                        object result = GetExpressionType(node.ChildList[0].Position, node.ChildList[0], refNode, out scope, out arrayType, out genericType, out pointerType);

                        if (arrayType == null && genericType != null)
                            result = GetElementAccessType(result, genericType, refNode);
                        else if (arrayType != null)
                            result = arrayType;
                        else if (result != null)
                        {
                            ISyntaxNode defaultProp = GetDefaultProperty(result);
                            if (defaultProp != null) result = GetChildType(defaultProp, refNode, position, out scope, out arrayType, out genericType, out pointerType);
                        }

                        scope = CodeCompletionScope.Instance;
                        return result;
                    }
                    break;
                case NetNodeType.ThisAccessExpression:
                    // Friend is added for "Me" access so that Friend members of the current type
                    // are listed too.
                    object tmp = base.GetExpressionType(position, node, refNode, out scope, out arrayType, out genericType, out pointerType);
                    scope = scope | CodeCompletionScope.Friend;
                    return tmp;
            }

            return base.GetExpressionType(position, node, refNode, out scope, out arrayType, out genericType, out pointerType);
        }

        /// <summary>
        /// isArray is always reset, and position moves only when a Type attribute exists. At most
        /// one type parameter is appended: Type "List" with parameter "T" gives "List&lt;T&gt;".
        /// With no Type attribute the result is empty.
        /// </summary>
        protected override string GetNodeDataType(ISyntaxNode node, ISyntaxNode refNode, bool keepPointer, bool resolveType, ref Point position, ref bool isArray, ref int pointerType)
        {
            ISyntaxAttribute attrib = node.FindAttribute(NetNodeType.Type.ToString());

            isArray = false;

            if (attrib != null)
            {
                position = attrib.Position;
                isArray = node.FindAttribute(NetNodeType.ArraySpecifier.ToString()) != null;

                ISyntaxNode typeParams = node.FindNode(NetNodeType.TypeParameter);

                // If no TypeParameter is found directly, the first child is tried when it is a
                // TypeParameters node.
                if (typeParams == null && node.HasChildren && node.ChildList[0].NodeType == (int)NetNodeType.TypeParameters)
                    typeParams = node.ChildList[0].FindNode(NetNodeType.TypeParameter);

                return attrib.Value.ToString() + (typeParams != null ? "<" + typeParams.Name + ">" : string.Empty);
            }

            return string.Empty;
        }

        /// <summary>
        /// Only the first segment is offered, because a completion list shows direct children only.
        /// "IO.Compression" becomes "IO", and an empty name adds nothing.
        /// </summary>
        protected virtual void FillSubspace(IListMembers members, string space)
        {
            int idx = space.IndexOf('.');

            // can be only a direct subspace
            if (idx >= 0) 
                space = space.Substring(0, idx);

            if (space != string.Empty && CanAddMember(members, MemberAttribute.None, space, (int)CodeCompletionIcon.Namespace, false))
                AddMember(members, space, (int)CodeCompletionIcon.Namespace).DataType = Helper.NamespaceDataType;
        }

        /// <summary>
        /// Fill the list providers with all namespace types that are available for the specified namespaces
        /// </summary>
        /// <param name="members">The list providers that must be filled</param>
        /// <param name="namespaces">The namespaces that restrict the access for types and namespaces</param>
        /// <param name="allspaces">All available namespaces within the current context</param>
        /// <param name="scope">The code completion scope</param>
        protected override void FillNamespaceTypes(IListMembers members, IList<INetNamespace> namespaces, IList<INetNamespace> allspaces, string filter, bool shortName, CodeCompletionScope scope)
        {
            base.FillNamespaceTypes(members, namespaces, allspaces, filter, shortName, scope);

            // Namespace children are skipped when only type names are wanted.
            if ((scope & CodeCompletionScope.TypeName) == 0)
            {
                foreach (INetNamespace space in allspaces)
                {
                    string currSpace = space.Namespace.ToLower();

                    // The "." is appended so that "SystemX" is not taken as a child of "System".
                    // Only the first matching import adds a subspace.
                    foreach (INetNamespace spc in namespaces)
                        if (currSpace.StartsWith(spc.Namespace.ToLower() + "."))
                        {
                            // For example, import "System" and available
                            // "System.Collections.Generic" add "Collections".
                            FillSubspace(members, space.Namespace.Substring(spc.Namespace.Length + 1));
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Fill the list providers with all global types that are available for the specified namespaces
        /// </summary>
        /// <param name="members">The list providers that must be filled</param>
        /// <param name="namespaces">The namespaces that restrict the access for types and namespaces</param>
        /// <param name="scope">The code completion scope</param>
        protected override void FillGlobalTypes(IListMembers members, IList<INetNamespace> namespaces, CodeCompletionScope scope)
        {
            base.FillGlobalTypes(members, namespaces, scope);

            // Cast keywords are offered only where an expression, not a type name, is expected.
            // DirectCast, CType and TryCast pass "Type" and true, while the others name their
            // fixed result type and pass false.
            if ((scope & CodeCompletionScope.TypeName) == 0)
            {
                FillCastExpressionMember(members, "DirectCast", "Type", true);
                FillCastExpressionMember(members, "CType", "Type", true);
                FillCastExpressionMember(members, "TryCast", "Type", true);
                FillCastExpressionMember(members, "CBool", "Boolean", false);
                FillCastExpressionMember(members, "CByte", "Byte", false);
                FillCastExpressionMember(members, "CChar", "Char", false);
                FillCastExpressionMember(members, "CDate", "Date", false);
                FillCastExpressionMember(members, "CDbl", "Double", false);
                FillCastExpressionMember(members, "CDec", "Decimal", false);
                FillCastExpressionMember(members, "CInt", "Integer", false);
                FillCastExpressionMember(members, "CLng", "Long", false);
                FillCastExpressionMember(members, "CObj", "Object", false);
                FillCastExpressionMember(members, "CShort", "Short", false);
                FillCastExpressionMember(members, "CSng", "Single", false);
                FillCastExpressionMember(members, "CStr", "String", false);
            }
        }

        /// <summary>
        /// Fallback when the base lookup fails: the name is resolved as a direct child of an
        /// imported namespace, case-insensitively. For example, import "System", name "io" and
        /// available "System.IO.Compression" give "System.IO".
        /// </summary>
        protected override object GetNamespace(string name, ISyntaxNode node, IList<INetNamespace> spaces)
        {
            object result = base.GetNamespace(name, node, spaces);

            if (result == null)
                foreach (INetNamespace current in GetNamespaces(node, false, true))
                {
                    string parent = current.Namespace.ToLower();

                    foreach (INetNamespace space in spaces)
                        if (space.Namespace.ToLower().StartsWith(parent + "."))
                        {
                            string subspace = space.Namespace.Substring(parent.Length + 1);
                            int idx = subspace.IndexOf('.');

                            if (idx >= 0)
                                subspace = subspace.Substring(0, idx);
                            
                            // The result takes the casing of the import and of the available
                            // namespace, not of the typed name.
                            if (string.Compare(subspace, name, true) == 0)
                                return new NetNamespace(current.Namespace + "." + subspace, true);
                        }
                }

            return result;
        }

        public override object GetSpecialMemberType(string text, ISyntaxNode node, ref string name, ref Point position, ref Point endPos, out CodeCompletionScope scope)
        {
            object result = base.GetSpecialMemberType(text, node, ref name, ref position, ref endPos, out scope);

            if (result == null && NETRepository.IsDeclarationReference(node, false))
            {
                string stripped = text.Trim().ToLower();

                // The check is case-insensitive and looks only at the end of the trimmed text, so
                // "Public Overrides" also matches. The Overrides flag in this scope is what makes
                // FillMembers attach CompleteBaseMember.
                if (stripped.EndsWith(Parsers.VbLexerToken.Overrides.ToString().ToLower()))
                {
                    scope = CodeCompletionScope.Instance | CodeCompletionScope.Protected | CodeCompletionScope.Overrides | CodeCompletionScope.Friend;
                    return NETRepository.GetDeclarationNode(node);
                }
            }

            if (result == null)
                switch ((NetNodeType)node.NodeType)
                {
                    case NetNodeType.ReferenceExpression:
                    case NetNodeType.InheritsExpression:
                        int offset, shift;
                        ISyntaxNode invoke = NETRepository.GetInvocationNode(text, node, position, out offset, out shift);

                        // offset == 1 means the caret is in the first argument of an argument
                        // list. There only type names are offered, listed statically with short
                        // names.
                        if (invoke != null && invoke.NodeType == (int)NetNodeType.ArgumentList && offset == 1)
                        {
                            result = GetBlockNodeType(node, ref position, true, false, out scope);
                            scope = CodeCompletionScope.Static | CodeCompletionScope.TypeName | CodeCompletionScope.ShortType;
                        }

                        break;
                }

            return result;
        }

        /// <summary>
        /// Fill all possible completion list members for the specified node at a position
        /// </summary>
        /// <param name="node">The current syntax node</param>
        /// <param name="position">The position at the syntax node</param>
        /// <param name="members">The list member provider instance</param>
        /// <param name="member">The arguments from the previous expression element if any</param>
        /// <param name="name">The active expression element name if any</param>
        /// <param name="scope">The member access scope for the list provider</param>
        /// <param name="selIndex">The index of the list items to be selected after the completion list popup is shown</param>
        public override void FillMembers(ISyntaxNode node, Point position, IListMembers members, object member, string name, CodeCompletionScope scope, ref int selIndex)
        {
            base.FillMembers(node, position, members, member, name, scope, ref selIndex);

            // Only override lists get the handler, so picking an item there inserts a full
            // template instead of just the name.
            if ((scope & CodeCompletionScope.Overrides) != 0)
                members.ClosePopup += new ClosePopupEvent(CompleteBaseMember);
        }

        /// <summary>
        /// Walks up through Statement nodes, and through Block nodes only when checkRegions is set.
        /// On return, node holds the declaration found, the node where the walk stopped, or null; a
        /// null start gives false.
        /// </summary>
        public static bool IsDeclarationNode(ref ISyntaxNode node, bool checkRegions)
        {
            while (node != null)
            {
                switch ((NetNodeType)node.NodeType)
                {
                    case NetNodeType.StructureDeclaration:
                    case NetNodeType.ClassDeclaration:
                    case NetNodeType.InterfaceDeclaration:
                    case NetNodeType.ModuleDeclaration:
                    case NetNodeType.EnumDeclaration:
                    case NetNodeType.DelegateDeclaration:
                        return true;
                    default:
                        if ((checkRegions && node.NodeType == (int)NodeType.Block) || node.NodeType == (int)NodeType.Statement)
                            node = node.Parent;
                        else
                            return false;
                        break;
                }
            }

            return false;
        }
    }
}
