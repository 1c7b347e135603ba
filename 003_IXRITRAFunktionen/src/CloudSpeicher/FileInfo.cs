/*
 * Carries three nullable timestamps describing a file; each stays null until assigned.
 */
using System;

namespace IXRITRA.Funktionen.CloudSpeicher;

public class FileInfo
{

    public DateTime? CreatedDateTime { get; set; }
    public DateTime? LastAccessedDateTime { get; set; }
    public DateTime? LastModifiedDateTime { get; set; }
}
