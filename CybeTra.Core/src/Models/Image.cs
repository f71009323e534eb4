/*
 * Represents one image, held as raw bytes, a thumbnail URL or a full-size URL, with delete and
 * view commands that hand the image back to caller-supplied delegates. Each command is created on
 * first access and cached in its private field.
 */
using Prism.Commands;
using CybeTra.Core.Common;
using System;

namespace CybeTra.Core.Models
{
    public class Image
    {
        public byte[] Data { get; set; }

        /// <summary>
        /// Created lazily, so the same command instance is returned on every later read.
        /// </summary>
        public DelegateCommand DeleteCommand =>
            deleteCommand ?? (deleteCommand = new DelegateCommand(ExecuteDeleteCommand));

        public Action<Image> DeleteDelegate { get; set; }

        public int? EntityId { get; set; }

        public string FullImageUrl { get; set; }

        public string Id { get; set; }

        public ImageSource ImageSource { get; set; }


        public string ThumbnailUrl { get; set; }

        public DelegateCommand ViewCommand =>
            viewCommand ?? (viewCommand = new DelegateCommand(ExecuteViewCommand));

        public Action<Image> ViewDelegate { get; set; }

        private void ExecuteDeleteCommand()
        {
            // If no delegate has been assigned, executing the command does nothing.
            DeleteDelegate?.Invoke(this);
        }

        private void ExecuteViewCommand()
        {
            ViewDelegate?.Invoke(this);
        }

        private DelegateCommand deleteCommand;

        private DelegateCommand viewCommand;
    }
}
