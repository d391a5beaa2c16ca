/*
 * Models a tree of nodes. Base nodes hold an identity, names, a parent link and ordered children,
 * and can be reordered among their siblings. File nodes are leaves that wrap file properties and
 * expose the file path relative to an optional base folder. A static base folder is applied to
 * each file node created while it is set, and changing a node's base re-roots its stored absolute
 * path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LANNOLOR.ResultPresenter.ResultDataService.Interface;


namespace LANNOLOR.ResultPresenter.ResultTocControl.Interface.TreeNodeData
{
    public abstract class TsTocBaseNode
    {
        public Guid Id;
        public string Name;
        public string Title;
        /// <summary>
        /// Only file nodes have a description, their file path; other nodes return null.
        /// </summary>
        public string Description {
            get
            {
                var fileNode = this as TsFileNode;
                if (fileNode == null) return null;
                return fileNode.FileProperties.FilePath;
            }
        }
        public TsTocBaseNode Parent;
        public IList<TsTocBaseNode> Childs;
        public bool Valid = true;
        protected TsTocBaseNode()
        {
            Id = Guid.NewGuid();
            Childs = new List<TsTocBaseNode>();
        }
        /// <summary>
        /// Applied as FilePathBase by each TsFileNode constructed while it is non-empty.
        /// </summary>
        public static  string GlobalBasePath;
        /// <summary>
        /// Sets the parent link as it adds, which Move and Move2End rely on.
        /// </summary>
        public virtual void Add(TsTocBaseNode node)
        {
            node.Parent = this;
            Childs.Add(node);
        }

        protected bool HasSibling { get { return Parent != null && Parent.Childs.Count > 1; } }

        /// <summary>
        /// Moves to the first slot when isToBeginning, otherwise to the last, through Move; returns
        /// the offset moved.
        /// </summary>
        public int Move2End(bool isToBeginning)
        {
            if (!HasSibling) return 0;
            var children = Parent.Childs;
            var index = children.IndexOf(this);
            var step = isToBeginning ? -index : children.Count - 1 - index;
            return Move(step);
        }
        /// <summary>
        /// Shifts this node by step places among its siblings and returns step, or 0 when it has no
        /// sibling or the target is out of range. Example: in [A,B,C,D], B.Move(2) removes B and
        /// inserts it at index 3, giving [A,C,D,B].
        /// </summary>
        public int Move(int step)
        {
            if (step == 0 || !HasSibling) return 0;
            var children = Parent.Childs;
            var index = children.IndexOf(this);
            var targetIndex = index + step;
            if (targetIndex < 0 || targetIndex >= children.Count) return 0;
            children.Remove(this);
            children.Insert(targetIndex, this);
            return step;
        }
    }
    public class TsFileNode : TsTocBaseNode
    {
        private TsFileProperties _properties;
        private string _pathBase;
        public TsFileProperties FileProperties
        {
            // Each read stamps the properties with this node's Id as SourceId.
            get {
                if (_properties!=null)
                {
                    _properties.SourceId = Id;
                }
                return _properties; 
            }
            set { _properties = value; }
        }

        /// <summary>
        /// Adds a trailing backslash. If a base was already set, the file keeps its position
        /// relative to the old base under the new one, e.g. old base C:\a\, file C:\a\x\f and new
        /// base D:\b give D:\b\x\f.
        /// </summary>
        public string FilePathBase { set
        {
            if (string.IsNullOrEmpty(value)) return;
            value += value.EndsWith("\\") ? null : "\\";
            if (!string.IsNullOrEmpty(_pathBase) && !string.IsNullOrEmpty(FileProperties.FilePath))
            {
                var oldUri = new Uri(FileProperties.FilePath);
                var relativeUri = new Uri(_pathBase).MakeRelativeUri(oldUri);
                var baseUri = new Uri(value);
                var finalUri = new Uri(baseUri, relativeUri);
                FileProperties.FilePath = Uri.UnescapeDataString(finalUri.LocalPath);
            }
            _pathBase = value;
        }}
        public string FilePath {
            get
            {
                // With no base the absolute path is returned; otherwise a path relative to the
                // base, unescaped because MakeRelativeUri escapes characters such as spaces.
                if (string.IsNullOrEmpty(_pathBase))
                {
                    return FileProperties.FilePath;
                }
                var relativeUri = new Uri(_pathBase).MakeRelativeUri(new Uri(FileProperties.FilePath));
                return Uri.UnescapeDataString(relativeUri.ToString());
            }
            set
            {
                // A colon after the first character marks an absolute path, stored as given. A
                // relative path is resolved against the base and is dropped when there is no base
                // or it does not resolve.
                if (value.IndexOf(":", StringComparison.Ordinal) > 0)
                {
                    FileProperties.FilePath = value;
                    return;
                }
                if (!string.IsNullOrEmpty(_pathBase))
                {
                    Uri finalUri;
                    if (Uri.TryCreate(new Uri(_pathBase), value, out finalUri))
                    {
                        FileProperties.FilePath = Uri.UnescapeDataString(finalUri.LocalPath);
                    }
                }
            }
        }
        public TsFileNode(string file, string title =null)
        {
            // Setting the base before FileProperties exists works because _pathBase is still
            // empty, so the setter does not touch the path.
            if (!string.IsNullOrEmpty(GlobalBasePath))
            {
                FilePathBase = GlobalBasePath;
            }
            FileProperties = new TsFileProperties();
            FilePath =file;
            Title = title ??Path.GetFileName(FileProperties.FilePath);
            Name = Path.GetFileName(FileProperties.FilePath);
        }

        /// <summary>
        /// File nodes are leaves, so adding a child throws.
        /// </summary>
        public override void Add(TsTocBaseNode node)
        {
            throw new InvalidOperationException();
        }
    }
}
