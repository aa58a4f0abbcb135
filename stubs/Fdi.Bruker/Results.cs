// Stand-in for the Bruker provider, which drives a device: the results of a dataset, image files
// copied into its folder under one BSE channel.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Fdi.Interface.Dataset;
using Fdi.Interface.Dataset.Results;

namespace Fdi.Bruker.FdiModel
{
    public class Results : IResults
    {
        private const string BseChannel = "BSE";

        private readonly string folder;
        private readonly List<ImageResult> images = new List<ImageResult>();

        internal Results(string folder)
        {
            this.folder = folder;
        }

        public Dictionary<Guid, IEnumerable<IImageResult>> ImageResultsByChannelId =>
            images.GroupBy(image => image.ChannelId).ToDictionary(group => group.Key, group => (IEnumerable<IImageResult>)group.ToList());

        public IEnumerable<Guid> ChannelList => ChannelMetadaByChannelId.Keys.ToList();

        public Dictionary<Guid, IChannelMetadata> ChannelMetadaByChannelId { get; } = new Dictionary<Guid, IChannelMetadata>();

        public List<IResultFile> ExtraFiles { get; } = new List<IResultFile>();

        public event EventHandler ChannelListChanged;

        public event EventHandler<IImageResult> ImageResultAvailable;

        public IImageResult GetImageResult(Guid id)
        {
            return images.FirstOrDefault(image => image.Id == id);
        }

        internal void Add(string inputFile, IAcquisitionParameters at, Dictionary<string, object> metadata)
        {
            var channelId = ChannelMetadaByChannelId.FirstOrDefault(channel => channel.Value.Name == BseChannel).Key;
            var isNewChannel = channelId == Guid.Empty;
            if (isNewChannel)
            {
                channelId = Guid.NewGuid();
                ChannelMetadaByChannelId.Add(channelId, new ChannelMetadata { Name = BseChannel });
            }
            var imagePath = Path.Combine(folder, $"{Path.GetFileNameWithoutExtension(inputFile)}_{images.Count + 1}{Path.GetExtension(inputFile)}");
            File.Copy(inputFile, imagePath, true);
            var image = new ImageResult
            {
                Id = Guid.NewGuid(),
                ChannelId = channelId,
                ImagePath = imagePath,
                AcquisitionParameters = new AcquisitionPosition { X = at.X, Y = at.Y, Z = at.Z, InputImageFiles = new List<string> { inputFile } },
                Metadata = metadata
            };
            lock (this)
            {
                images.Add(image);
            }
            if (isNewChannel)
            {
                ChannelListChanged?.Invoke(this, EventArgs.Empty);
            }
            ImageResultAvailable?.Invoke(this, image);
        }

        internal void Clear()
        {
            lock (this)
            {
                images.ForEach(image => File.Delete(image.ImagePath));
                images.Clear();
                ChannelMetadaByChannelId.Clear();
            }
        }

        internal XElement ToXml()
        {
            return new XElement("Results",
                ChannelMetadaByChannelId.Select(channel => new XElement("Channel", new XAttribute("id", channel.Key), new XAttribute("name", channel.Value.Name))),
                images.Select(image => new XElement("Image",
                    new XAttribute("id", image.Id),
                    new XAttribute("channelId", image.ChannelId),
                    new XAttribute("file", Path.GetFileName(image.ImagePath)),
                    new XAttribute("input", image.AcquisitionParameters.InputImageFiles[0]),
                    new XAttribute("x", image.AcquisitionParameters.X),
                    new XAttribute("y", image.AcquisitionParameters.Y),
                    new XAttribute("z", image.AcquisitionParameters.Z),
                    image.Metadata.Select(item => new XElement("Metadata", new XAttribute("name", item.Key), item.Value)))));
        }

        internal void Load(XElement saved)
        {
            foreach (var channel in saved.Elements("Channel"))
            {
                ChannelMetadaByChannelId.Add((Guid)channel.Attribute("id"), new ChannelMetadata { Name = (string)channel.Attribute("name") });
            }
            foreach (var image in saved.Elements("Image"))
            {
                images.Add(new ImageResult
                {
                    Id = (Guid)image.Attribute("id"),
                    ChannelId = (Guid)image.Attribute("channelId"),
                    ImagePath = Path.Combine(folder, (string)image.Attribute("file")),
                    AcquisitionParameters = new AcquisitionPosition
                    {
                        X = (int)image.Attribute("x"),
                        Y = (int)image.Attribute("y"),
                        Z = (int)image.Attribute("z"),
                        InputImageFiles = new List<string> { (string)image.Attribute("input") }
                    },
                    Metadata = image.Elements("Metadata").ToDictionary(item => (string)item.Attribute("name"), item => (object)item.Value)
                });
            }
        }
    }

    public class ImageResult : IImageResult
    {
        public Guid Id { get; internal set; }

        public Guid ChannelId { get; internal set; }

        public string ImagePath { get; internal set; }

        public IAcquisitionParameters AcquisitionParameters { get; internal set; }

        public IDictionary<string, object> Metadata { get; internal set; }
    }

    public class AcquisitionPosition : IAcquisitionParameters
    {
        public int X { get; internal set; }

        public int Y { get; internal set; }

        public int Z { get; internal set; }

        public List<string> InputImageFiles { get; internal set; }
    }

    public class ChannelMetadata : IChannelMetadata
    {
        public string Name { get; internal set; }
    }
}
