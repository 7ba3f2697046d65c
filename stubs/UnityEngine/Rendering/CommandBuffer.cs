// Stand-in for Unity's UnityEngine.Rendering.CommandBuffer and RenderTargetIdentifier: commands are recorded, never drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public struct RenderTargetIdentifier
    {
        readonly BuiltinRenderTextureType type;
        readonly int nameID;
        readonly Texture texture;

        public RenderTargetIdentifier(BuiltinRenderTextureType type) { this.type = type; nameID = -1; texture = null; }
        public RenderTargetIdentifier(int nameID) { type = BuiltinRenderTextureType.None; this.nameID = nameID; texture = null; }
        public RenderTargetIdentifier(Texture tex) { type = BuiltinRenderTextureType.None; nameID = -1; texture = tex; }

        public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type) => new RenderTargetIdentifier(type);
        public static implicit operator RenderTargetIdentifier(int nameID) => new RenderTargetIdentifier(nameID);
        public static implicit operator RenderTargetIdentifier(Texture tex) => new RenderTargetIdentifier(tex);

        public override string ToString() => texture != null ? texture.name : (nameID != -1 ? "NameID " + nameID : "Type " + type);
    }

    public class CommandBuffer : IDisposable
    {
        readonly List<string> commands = new List<string>();

        public string name { get; set; }

        /// <summary>
        /// Every public command below only appends its own name; all arguments, materials and
        /// passes included, are dropped, whereas Unity records them so the buffer can later be
        /// executed.
        /// </summary>
        void Add(string command) => commands.Add(command);

        public void Dispose() => commands.Clear();

        public void Blit(Texture source, RenderTargetIdentifier dest, Material mat, int pass) => Add("Blit");
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest) => Add("Blit");
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat, int pass) => Add("Blit");
        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer, FilterMode filter) => Add("GetTemporaryRT");
        public void ReleaseTemporaryRT(int nameID) => Add("ReleaseTemporaryRT");
        public void SetRenderTarget(RenderTargetIdentifier rt) => Add("SetRenderTarget");
        public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor) => Add("ClearRenderTarget");
        public void SetGlobalTexture(string name, RenderTargetIdentifier value) => Add("SetGlobalTexture");
        public void SetGlobalTexture(int nameID, RenderTargetIdentifier value) => Add("SetGlobalTexture");
        public void SetGlobalVector(int nameID, Vector4 value) => Add("SetGlobalVector");
    }
}
