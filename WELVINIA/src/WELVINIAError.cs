using System;

namespace WELVINIA
{
    public class WELVINIAError
    {
        public WELVINIAErrorType Type;
        public string Description;
        public WELVINIANode Node;
       
        /// <summary>
        /// Uses the node's own position if it is positive, otherwise the nearest WELVINIANode ancestor
        /// with a positive position. The result is 0 when none has one and -1 when no node is
        /// attached. The walk stops at the first parent that is not an WELVINIANode.
        /// </summary>
        public int Position{
            get
            {
                if (Node != null)
                {
                    if (Node.Position > 0)
                    {
                        return Node.Position;
                    }
                    WELVINIANode node = Node.Parent as WELVINIANode;
                    while (node != null)
                    {
                        if (node.Position > 0)
                        {
                            return node.Position;
                        }
                        node = node.Parent as WELVINIANode;
                    }
                    return 0;
                }
                return -1;
            }
            // The setter has no effect when no node is attached.
            set
            {
                if (Node != null)
                {
                    Node.Position = value;
                }
            }
        }
        
        /// <summary>
        /// Stays Error unless a constructor taking a style overrides it.
        /// </summary>
        public WELVINIAErrorStyle Style = WELVINIAErrorStyle.Error;

        public WELVINIAError(WELVINIAErrorStyle style)
        {
            this.Style = style;
        }

        public WELVINIAError()
        {
        }

        public override string ToString()
        {
            return "Type:"+Type.ToString()+";Description:"+Description;
        }

        public WELVINIAError(WELVINIAErrorType errorType, string description)
        {
            this.Type = errorType;
            this.Description = description;
        }

        public WELVINIAError(WELVINIAErrorStyle style, WELVINIAErrorType errorType, string description)
        {
            this.Style = style;
            this.Type = errorType;
            this.Description = description;
        }

        public WELVINIAError(WELVINIAErrorType errorType, string description, WELVINIANode node)
        {
            this.Type = errorType;
            this.Description = description;
            this.Node = node;
        }
    }
    
}
