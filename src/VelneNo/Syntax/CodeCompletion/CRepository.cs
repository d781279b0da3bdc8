/*
 * Supplies C code completion on top of NETRepository by overriding how expression types, members,
 * parameters and descriptions are worked out from the syntax tree. Typedef chains are followed by
 * FindTypeDef, which uses IsTypeDefReference and IsRecursiveTypeDefReference and counts pointer
 * levels along the way. GetMemberAccessType then uses that pointer count to accept '.' only on
 * non-pointers and '->' only on single pointers. Member and declaration searches look only at
 * children that start before the caret and skip block-scoped ones, and they also descend into
 * struct and union nodes. Nodes of type Using or Define are described as "#define" text, with the
 * macro body HTML-escaped when the list asks for HTML formatting.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Runtime.InteropServices;

using VelneNo.Syntax;
using VelneNo.Editor;
using VelneNo.Common;
using VelneNo.Syntax.Parsers;

namespace VelneNo.Syntax.CodeCompletion {
    [ComVisible(true)]
    public class CRepository : NETRepository {

        /// <summary>
        /// Entity replacements used by StringToHtml: htmlLt for '&lt;', htmlQt for '&gt;', htmlAmp
        /// for '&amp;' and htmlQuot for '"'.
        /// </summary>
        private const string htmlLt   = "&lt;";
        private const string htmlQt   = "&gt;";
        private const string htmlAmp  = "&amp;";
        private const string htmlQuot = "&quot;";
        private const string htmlNbsp = "&nbsp;";

        public CRepository(bool caseSensitive, ISyntaxTree syntaxTree) : base(caseSensitive, syntaxTree) {
        }

        //-----------------------------------------------------------------
        private bool IsTypeDef(ISyntaxNode node) {
          // True when any attribute named after NetNodeType.Modifier has the value "typedef"
          // (CLexerToken.Typedef's name lowercased); the match is exact and case-sensitive. Nodes
          // without attributes are never typedefs.
          if (node.HasAttributes)
            foreach (ISyntaxAttribute attr in node.AttributeList)
              if (attr.Name == NetNodeType.Modifier.ToString())
                if ((string)attr.Value == CLexerToken.Typedef.ToString().ToLower()) return true;
          
          return false;
        }

        //-----------------------------------------------------------------
        private string StringToHtml(string str) {
          // Null and empty input are returned unchanged, so callers get no escaping work and no
          // new string for them.
          if ((str == string.Empty) || (str == null))
            return str;

          StringBuilder sb = new StringBuilder();
          sb.Length = 0;
          // Each character is escaped on its own into a new builder, so an ampersand produced by
          // an earlier replacement is never escaped twice: "a<b && c" becomes "a&lt;b &amp;&amp;
          // c".
          foreach(char c in str) {
            switch(c) {
              case '&':
                sb.Append(htmlAmp);
                break;
              case '<':
                sb.Append(htmlLt);
                break;
              case '>':
                sb.Append(htmlQt);
                break;
              case '"':
                sb.Append(htmlQuot);
                break;
              default:
                sb.Append(c);
                break;
            }
          }

          return sb.ToString();
        }

        //-----------------------------------------------------------------
        protected override MemberAttribute GetNodeAttributes(ISyntaxNode node, MemberAttribute attributes) {
          // Using and Define nodes get the NoDescription flag OR-ed in, and the incoming flags are
          // kept; every other node's flags pass through unchanged.
          if (node != null)
            if (node.NodeType == (int)NetNodeType.Using || node.NodeType == (int)NetNodeType.Define)
              return attributes | MemberAttribute.NoDescription;
          return attributes;
        }

        //-----------------------------------------------------------------
        public override string GetDescription(IListMembers members, ISyntaxNode node, object member, string name, bool fullDescription) {
          // For a syntax-node member outside a parameter-info list, a Using or Define node forces
          // fullDescription to true, so the base receives the "#define" text built by
          // GetFullDescription.
          if (member is ISyntaxNode && !(members is IParameterInfo)) {
            ISyntaxNode param = (ISyntaxNode)member;
            if ((param.NodeType == (int)NetNodeType.Using) || (param.NodeType == (int)NetNodeType.Define))
              fullDescription = true;
          }

          return base.GetDescription(members, node, member, name, fullDescription);
        }

        //-----------------------------------------------------------------
        protected virtual bool IsTypeDefReference(ISyntaxNode node, ref string name, ref int pointerType) {
          // Matches only Struct nodes marked typedef. A childless one is a typedef of an existing
          // type, so its target name comes from the Type attribute; a struct with a body keeps the
          // incoming name.
          bool result = (node.NodeType == (int)NetNodeType.Struct) && IsTypeDef(node);

          if (result) {
            if (!node.HasChildren) {
              ISyntaxAttribute typeAttr = node.FindAttribute(NetNodeType.Type.ToString());
              if (typeAttr != null)
                name = typeAttr.Value.ToString();
            }

            ISyntaxAttribute attr = node.FindAttribute(NetNodeType.TypeDeclaration.ToString());
            if (attr != null) {
              string declr = attr.Value.ToString();
              // Leading stars in the declarator are added to the caller's count, not assigned:
              // "**PP" gives 4 - 2 = 2 extra pointer levels.
              if (declr.StartsWith("*"))
                pointerType += declr.Length - declr.TrimStart('*').Length;
            }
          }

          return result;
        }

        //-----------------------------------------------------------------
        protected virtual bool IsRecursiveTypeDefReference(ISyntaxNode node, ref string name) {
          // Handles a bodiless Variable declared with typedef, such as "typedef foo bar;". The
          // Type attribute must differ from the node's own name, so "typedef foo foo;" is not
          // treated as a reference to itself.
          if (node.NodeType == (int)NetNodeType.Variable && !node.HasChildren && IsTypeDef(node)) {
            ISyntaxAttribute attr = node.FindAttribute(NetNodeType.Type.ToString());
            if (attr != null && attr.Value.ToString() != node.Name) {
              name = attr.Value.ToString();
              return true;
            }
          }

          return false;
        }

        //-----------------------------------------------------------------
        public virtual ISyntaxNode FindTypeDef(ISyntaxNode node, ISyntaxNode refNode, Point position, ref int pointerType) {
          // Follows a typedef chain until it reaches a node that is not a typedef reference, or
          // until a lookup fails and gives null. Pointer levels from each link are added to
          // pointerType along the way.
          object result = node;
          string name = string.Empty;
          List<string> inferType = null;
          while (result != null && (IsTypeDefReference((ISyntaxNode)result, ref name, ref pointerType) || IsRecursiveTypeDefReference((ISyntaxNode)result, ref name))) {
            string newType = name;
            // Trailing stars in the target name add pointer levels: "node**" becomes "node" and
            // adds 2.
            if (name.EndsWith("*")) {
              newType = name.TrimEnd('*');
              pointerType += name.Length - newType.Length;
            }

            // inferType records every name already looked up; a repeat such as A -> B -> A stops
            // the loop, and the current typedef node is returned instead of looping forever.
            if (inferType != null && inferType.IndexOf(newType) >= 0)
              break;
            if (inferType == null)
              inferType = new List<string>();
            inferType.Add(newType);

            CodeCompletionScope scope;
            // The next link is looked up relative to the current node, refNode and the caret; the
            // scope it reports is discarded.
            result = GetDeclaration((ISyntaxNode)result, refNode, position, newType, out scope);
          }
          // GetDeclaration returns an object, so any result that is not a syntax node is reported
          // as null.
          return (result is ISyntaxNode ? (ISyntaxNode)result : null);
        }

        //-----------------------------------------------------------------
        protected override object GetExpressionType(Point position, ISyntaxNode node, ISyntaxNode refNode, out CodeCompletionScope scope, out object arrayType, out object genericType, out int pointerType) {
          object result = null;
          // For '.' and '->' expressions, the left operand (the first child) is typed recursively,
          // its typedefs are resolved, and then the member named by node.Name is looked up on that
          // type.
          switch ((NetNodeType)node.NodeType) {
            case NetNodeType.MemberAccessExpression:
            case NetNodeType.PointerMemberAccessExpression:
              // The out values are assigned first because a node without children leaves the case
              // without setting them, and the result stays null.
              scope = CodeCompletionScope.None;
              arrayType = null;
              genericType = null;
              pointerType = 0;
              if (node.HasChildren) {
                result = GetExpressionType(node.ChildList[0].Position, node.ChildList[0], refNode, out scope, out arrayType, out genericType, out pointerType);
                if (result != null) {
                  if (result is ISyntaxNode)
                    result = FindTypeDef((ISyntaxNode)result, refNode, position, ref pointerType);
                  // The null is cast to IList<string> so that the member-lookup overload of
                  // GetExpressionType is chosen rather than this method.
                  result = GetExpressionType((IList<string>)null, node, refNode, position, result, node.Name, out scope, out arrayType, out genericType, out pointerType);

                  // A member found through the wrong operator for its scope is rejected by
                  // IsValidMemberAccessType.
                  if (result != null)
                    if (!IsValidMemberAccessType(node, scope))
                      result = null;
                }
              }
              break;
            default:
              result = base.GetExpressionType(position, node, refNode, out scope, out arrayType, out genericType, out pointerType);
              break;
          }

          return result;
        }
        
        //-----------------------------------------------------------------
        protected override object GetMemberAccessType(ISyntaxNode node, ISyntaxNode refNode, ref string name, ref Point position, out CodeCompletionScope scope, out int pointerType) {
          // The base result is resolved through typedefs before checking, so pointer levels hidden
          // inside typedefs count too.
          object result = base.GetMemberAccessType(node, refNode, ref name, ref position, out scope, out pointerType);
          if (result is ISyntaxNode)
            result = FindTypeDef((ISyntaxNode)result, refNode, position, ref pointerType);
          if (result != null)
            switch ((NetNodeType)node.NodeType) {
              case NetNodeType.MemberAccessExpression: // '.'
                // '.' is valid only on a non-pointer; "struct s *p; p.x" gives pointerType 1 and
                // so null.
                if (pointerType > 0)
                  return null;
                break;
              case NetNodeType.PointerMemberAccessExpression: // '->'
                // '->' needs exactly one pointer level: "struct s **p; p->x" gives 2 and is
                // rejected.
                if (pointerType != 1)
                  return null;
                break;
            }
          return result;
        }

        //-----------------------------------------------------------------
        protected override IParameterMembers GetNodeParameters(ISyntaxNode node, ISyntaxNode refNode) {
          IParameterMembers parameters = null;

          // For a Using node (macro), the parameters are the first-child names of each Parameter
          // child of its ParameterList. The result is null if that list has no such children.
          if (node.NodeType == (int)NetNodeType.Using) {
            ISyntaxNode paramList = node.FindNode((int)NetNodeType.ParameterList);
            if (paramList != null) {
              if (paramList.HasChildren) {
                foreach(ISyntaxNode param in paramList.ChildList) {
                  if (param.NodeType == (int)NetNodeType.Parameter && param.HasChildren) {
                    if (parameters == null)
                      parameters = new ParameterMembers();
                    parameters.AddParameterMember().Name = param.ChildList[0].Name;
                  }
                }
              } 
                
              // Once a Using node has a ParameterList, the base is never consulted, even when no
              // parameters were found.
              return parameters;
            }
          }

          parameters = base.GetNodeParameters(node, refNode);
          // A "(void)" list gives no parameters from the base, so a single "void" entry is added;
          // the declaration is then shown as taking void rather than as having no parameter list.
          if ((parameters == null) && (node.FindNode((int)NetNodeType.VoidParameter) != null)) {
            parameters =  new ParameterMembers();
            parameters.AddParameterMember().DataType = "void";
          }

          return parameters;
        }

        //-----------------------------------------------------------------
        protected override string GetNodeTypeQualifier(ISyntaxNode node) {
          string result = string.Empty;

          // Struct and Union nodes give "struct " or "union " (the enum name lowercased), and
          // other node types give nothing. A typedef then puts "typedef " in front, giving
          // "typedef struct ".
          switch ((NetNodeType)node.NodeType) {
            case NetNodeType.Struct:
            case NetNodeType.Union:
              result = ((NetNodeType)node.NodeType).ToString().ToLower() + " ";
              break;
          }

          if (IsTypeDef(node))
            result = CLexerToken.Typedef.ToString().ToLower() + " " + result;

          return result;
        }

        //-----------------------------------------------------------------
        protected override string GetFullDescription(IListMembers members, ISyntaxNode node) {
          Point position = node.Position;

          bool isArray = false;
          int pointerType = 0;
          // A member created by the owning list is used when one is given, so its formatting
          // settings apply; otherwise a plain ListMember is used.
          IListMember result = (members != null ? members.CreateListMember() : new ListMember());
          // This call also sets isArray and pointerType, which are used further down.
          result.DataType = (GetNodeTypeQualifier(node) + GetNodeDataType(node, null, true, true, ref position, ref isArray, ref pointerType)).Trim();
          result.Name = node.Name;
          MemberAttribute attr;
          result.MemberType = GetMemberIndex(node, out attr);

          // A named function pointer is shown as "(*name)".
          if ((result.Name != string.Empty) && (node.FindAttribute(NetNodeType.FunctionPointer.ToString()) != null))
            result.Name = string.Format("(*{0})", result.Name);
          else {
            string typeName = node.Name;
            // The count from the data-type call is reset, so only the typedef declarator's stars
            // are used here: "typedef struct s **PP" shows as "**PP".
            pointerType = 0;
            if (IsTypeDefReference(node, ref typeName, ref pointerType))
              if (pointerType > 0)
                result.Name = new string('*', pointerType) + result.Name;
          }

          result.Parameters = GetNodeParameters(node, null);
          // The description is built from the member filled above, and array and macro text is
          // appended to it.
          string fullDescr = result.Description;

          // The array suffix comes from the ArraySpecifier attribute when present; otherwise from
          // the text from the last '[' of the Type attribute, so Type "int[10]" appends "[10]".
          if (isArray) {
            ISyntaxAttribute declNode = node.FindAttribute(NetNodeType.ArraySpecifier.ToString());
            if (declNode != null)
              fullDescr += declNode.Value.ToString();
            else {
              declNode = node.FindAttribute(NetNodeType.Type.ToString());
              int i = declNode.Value.ToString().LastIndexOf("[");
              if (i >= 0)
                fullDescr += declNode.Value.ToString().Substring(i);
            }
          }

          // For Define and Using nodes, NameRef child names and then the macro body are appended
          // with spaces, and any non-empty result is prefixed "#define ".
          if (node.NodeType == (int)NetNodeType.Define || node.NodeType == (int)NetNodeType.Using) {
            foreach(ISyntaxNode child in node.Childs)
              if (child.NodeType == (int)NetNodeType.NameRef)
                fullDescr += " " + child.Name;

            ISyntaxAttribute macroNode = node.FindAttribute("Macro Body");
            if (macroNode != null) {
              if(members != null && members.UseHtmlFormatting)
                fullDescr += " " + StringToHtml(macroNode.Value.ToString());
              else
                fullDescr += " " + macroNode.Value.ToString();
            }
    
            if (fullDescr != string.Empty)
              fullDescr = "#define " + fullDescr;
          }

          return fullDescr;
        }

        //-----------------------------------------------------------------
        protected override bool SuppressDeclarationReferences(ISyntaxNode node) {
          // Declaration nodes themselves are suppressed as references, which is decided by
          // IsDeclarationNode.
          return IsDeclarationNode(node);
        }

        //-----------------------------------------------------------------
        protected override void FillMembers(IListMembers members, ISyntaxNode node, Point position, string filter, CodeCompletionScope scope, bool recursive) {
          // Unnamed structs (names starting "_anonymus") are not listed themselves, but their
          // members still are through the child walk below.
          if (!IsUnnamedStruct(node))
            FillMember(members, node, filter, scope);

          // Without a recursive request, the search still enters struct and union nodes, matched
          // either by CLexerToken values or by NetNodeType Struct/Union carrying the "_anonymus"
          // attribute.
          bool deepSearch = (node.NodeType == (int)CLexerToken.Struct) || (node.NodeType == (int)CLexerToken.Union) || ((node.NodeType == (int)NetNodeType.Struct || node.NodeType == (int)NetNodeType.Union) && (node.FindAttribute("_anonymus") != null));
          // A child is visited only if it has no BlockScope attribute and starts strictly before
          // the caret, row first: with the caret at X=10, Y=5, a child at (3,5) is visited and one
          // at (10,5) is not.
          if ((recursive || deepSearch) && node.HasChildren)
            foreach (ISyntaxNode childNode in node.ChildList)
              if (childNode.FindAttribute(SyntaxConsts.BlockScope) == null &&
                (childNode.Position.Y < position.Y || (childNode.Position.Y == position.Y && childNode.Position.X < position.X)))
                FillMembers(members, childNode, position, filter, scope, recursive);
        }

        //-----------------------------------------------------------------
        protected override object FindDeclaration(ISyntaxNode node, Point position, string name, CodeCompletionScope scope, bool recursive) {
          // A non-empty name that passes the filter and scope checks matches this node itself;
          // otherwise the search goes depth-first through the same children FillMembers would
          // visit, and the first hit is returned.
          if (name != string.Empty && CanFilter(null, node, name) && IsScopeValid(scope, node))
            return node;

          bool deepSearch = (node.NodeType == (int)CLexerToken.Struct) || (node.NodeType == (int)CLexerToken.Union) || ((node.NodeType == (int)NetNodeType.Struct || node.NodeType == (int)NetNodeType.Union) && (node.FindAttribute("_anonymus") != null));
          if ((recursive || deepSearch) && node.HasChildren)
            foreach (ISyntaxNode childNode in node.ChildList)
              if (childNode.FindAttribute(SyntaxConsts.BlockScope) == null &&
                (childNode.Position.Y < position.Y || (childNode.Position.Y == position.Y && childNode.Position.X < position.X))) {
                  object result = FindDeclaration(childNode, position, name, scope, recursive);
                  if (result != null)
                    return result;
              }

          return null;
        }

        //-----------------------------------------------------------------
        protected override void FillMembers(IListMembers members, IList<ISyntaxNode> types, ISyntaxNode node, Point position, string filter, CodeCompletionScope scope, ref int selIndex) {
          // Ellipsis ("...") nodes add nothing.
          if (node.NodeType != (int)CLexerToken.Ellipsis) {
            // The declaration at the node's own position is found. If it is a Define with
            // children, a non-empty filter is replaced by the name of that Define's first child
            // before the base fills the list.
            object o = FindDeclaration(string.Empty, node, node.Position);
            if (o is ISyntaxNode) {
              ISyntaxNode newNode = (ISyntaxNode)o;
              if (newNode.NodeType == (int)NetNodeType.Define && newNode.HasChildren && filter != string.Empty)
                filter = newNode.ChildList[0].Name;
            }
            base.FillMembers(members, types, node, position, filter, scope, ref selIndex);
          }
        }
        
        //-----------------------------------------------------------------
        protected override object GetBlockNodeType(ISyntaxNode node, ref Point position, bool checkBlock, bool updatePos, out CodeCompletionScope scope) {
          object result = base.GetBlockNodeType(node, ref position, checkBlock, updatePos, out scope);

          // Any resolved block gets every listed scope flag, so C lookups are not limited by
          // access or static/instance rules.
          if (result != null)
            scope = CodeCompletionScope.Static | CodeCompletionScope.Instance | CodeCompletionScope.Global | CodeCompletionScope.Protected | CodeCompletionScope.Private | CodeCompletionScope.Snippets;

          if (result is ISyntaxNode) {
            node = (ISyntaxNode)result;
            // Struct and union ancestors are skipped, so the block returned is the nearest
            // enclosing node of another kind; this is null if the parent chain runs out first.
            while (node != null && ((node.NodeType == (int)NetNodeType.Struct) || (node.NodeType == (int)NetNodeType.Union)))
              node = node.Parent;
            return node;
          }

          return result;
        }

        /// <summary>
        /// The base is still called so that attributes are filled, but a struct or union nested
        /// directly in another struct or union is shown with the field image.
        /// </summary>
        protected override int GetMemberIndex(ISyntaxNode node, out MemberAttribute attributes) {
          int result = base.GetMemberIndex(node, out attributes);
          if (IsEmbeddedStruct(node))
            return (int)ImageIndexType.FieldItem;

          return result;
        }

        protected override ISyntaxNode GetChildByName(ISyntaxNode node, string name, Point position, bool declarations, bool recursive) {
          // Variable nodes are always searched recursively, so members of a struct declared inline
          // with the variable can be found.
          ISyntaxNode result = base.GetChildByName(node, name, position, declarations, recursive || (node.NodeType == (int)NetNodeType.Variable));
          
          // Fallback: when the node's Name attribute equals the requested name, children are
          // searched by the TypeDeclaration value instead.
          if (result == null) {
            ISyntaxAttribute attr = node.FindAttribute(NetNodeType.TypeDeclaration.ToString());
            if (attr != null) {
              string filter = attr.Value.ToString();
              attr = node.FindAttribute(NetNodeType.Name.ToString());
              if (attr != null && attr.Value.ToString() == name)
                result = base.GetChildByName(node, filter, position, declarations, recursive);
            }
          }
          return result;
        }
        
        protected override object GetTypeOfNode(ISyntaxNode node, string typeName, Point typePos, ref string name, ref Point position, bool localVar, bool checkBlock, out CodeCompletionScope scope, bool isArray) {
          object o = base.GetTypeOfNode(node, typeName, typePos, ref name, ref position, localVar, checkBlock, out scope, isArray);
          
          if (o != null)
            return o;

          // A local variable declared inside a struct falls back to the struct's enclosing block
          // type; position is moved to the node and is visible to the caller through the ref
          // parameter.
          if (localVar && node.Parent != null && node.Parent.NodeType == (int)NetNodeType.Struct) {
            position = node.Position;
            return GetBlockNodeType(node.Parent, ref position, checkBlock, false, out scope);
          }

          return null;
        }

        /// <summary>
        /// For field-like nodes, completion is invalid while the caret is on the same line as the
        /// end of a Modifier or Type attribute and at or before that end. With the end at (12,3), a
        /// caret at (8,3) is invalid and one at (13,3) is valid.
        /// </summary>
        protected override bool IsValidScope(ISyntaxNode node, Point position) {
          bool result = true;
          if (node.HasAttributes) {
            switch ((NetNodeType)node.NodeType) {
              case NetNodeType.Field:
              case NetNodeType.Member:
              case NetNodeType.Property:
              case NetNodeType.Event:
              case NetNodeType.Constant:
              case NetNodeType.LocalConst:
              case NetNodeType.Attribute:
              case NetNodeType.ImplicitVariable:
                foreach (ISyntaxAttribute attr in node.AttributeList) {
                  if (attr.Name == NetNodeType.Modifier.ToString() || attr.Name == NetNodeType.Type.ToString()) {
                    Point pos = attr.Range.EndPoint;
                    if (pos.Y == position.Y && pos.X >= position.X)
                      return false;
                  }
                }
                break;
            }
          }

          return result;
        }

        //-----------------------------------------------------------------
        protected override string GetNodeDataType(ISyntaxNode node, ISyntaxNode refNode, bool keepPointer) {
          Point position = node.Position;
          bool isArray = false;
          int pointerType = 0;
          return GetNodeDataType(node, refNode, keepPointer, true, ref position, ref isArray, ref pointerType);
        }

        //-----------------------------------------------------------------
        protected override string GetNodeDataType(ISyntaxNode node, ISyntaxNode refNode, bool keepPointer, bool resolveType, ref Point position, ref bool isArray, ref int pointerType) {
          // After the base result, an ArraySpecifier attribute or a "[...]" suffix marks an array,
          // and the suffix is removed: "char [32]" gives "char".
          string result = base.GetNodeDataType(node, refNode, keepPointer, resolveType, ref position, ref isArray, ref pointerType);
          if (result != string.Empty) {
            isArray = node.FindAttribute(NetNodeType.ArraySpecifier.ToString()) != null;
            int i = result.LastIndexOf("[");
            if (i >= 0) {
              result = result.Substring(0, i).TrimEnd();
              isArray = true;
            }
          }
          // Trailing stars set pointerType, replacing the earlier value rather than adding to it,
          // and are dropped unless keepPointer is set: "int**" gives 2 and "int". Without stars,
          // the base's pointerType is kept.
          if (result.EndsWith("*")) {
            string res = result.TrimEnd('*');
            pointerType = result.Length - res.Length;
            if (!keepPointer)
              result = res;
          }

          return result;
        }

        //-----------------------------------------------------------------
        protected static ISyntaxNode FindDeclarationNear(ISyntaxNode node, Point position) {
          // Looks for a declaration only when the caret lies inside the node's rectangle (its
          // position plus its range size). Children at or before the caret are passed over, and
          // the first child after it is returned if it is a declaration reference.
          if (node.HasChildren && Range.InsideRange(position, new Rectangle(node.Position, node.Range.Size))) {
            ISyntaxNode result = null;
            foreach (ISyntaxNode child in node.ChildList) {
              if ((child.Position.Y < position.Y) || (child.Position.Y == position.Y && child.Position.X <= position.X)) {
                result = child;
                continue;
              }

              // If the last child before the caret is an XML comment node, null is returned, and
              // so is a non-declaration child after the caret.
              if ((result != null && IsXmlCommentNode(result)) || !IsDeclarationReference(child, false))
                break;

              return child;
            }
          }
          return null;
        }

        //-----------------------------------------------------------------
        public static string GetXmlCommentTemplate(Point position, ISyntaxNode node, string comment) {
          // Comment nodes get a plain comment template. Otherwise the template is for the
          // declaration following the caret, or an empty string if there is none.
          if (node.NodeType == (int)NetNodeType.Comment)
            return GetCommentTemplate(position, node, comment);

          ISyntaxNode n = FindDeclarationNear(node, position);
          if (n != null)
            return GetCommentTemplateForNode(n, comment);

          return string.Empty;
        }

        public static bool IsEmbeddedStruct(ISyntaxNode node) {
          // True only for a Struct or Union whose parent is also a Struct or Union.
          if (node.NodeType == (int)NetNodeType.Struct ||
            node.NodeType == (int)NetNodeType.Union)
              return (node.Parent != null && (node.Parent.NodeType == (int)NetNodeType.Struct ||
                node.Parent.NodeType == (int)NetNodeType.Union));
          return false;
        }

        //-----------------------------------------------------------------
        public static bool IsUnnamedStruct(string type) {
          // Unnamed structs are recognised by the "_anonymus" name prefix.
          return (type.StartsWith("_anonymus"));
        }

        //-----------------------------------------------------------------
        public static bool IsUnnamedStruct(ISyntaxNode node) {
          return IsUnnamedStruct(node.Name);
        }

        //-----------------------------------------------------------------
        public static bool IsAnonymusStruct(ISyntaxNode node) {
          // Anonymous means embedded in another struct or union and carrying the "_anonymus"
          // attribute.
          return (IsEmbeddedStruct(node) && node.FindAttribute("_anonymus") != null);
        }
        //-----------------------------------------------------------------
    }
}
