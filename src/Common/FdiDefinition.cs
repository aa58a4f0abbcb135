/*
 * Immutable pairing of a display name with a Guid, both fixed at construction.
 */
using System;

namespace FdiTestApp.Common
{
    public class FdiDefinition
    {
        public string Name { get; }
        public Guid Id { get; }

        public FdiDefinition(string name, Guid id)
        {
            Name = name;
            Id = id;
        }
    }
}
