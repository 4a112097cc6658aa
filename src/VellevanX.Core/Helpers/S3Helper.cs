using System;
using System.Net;
using Amazon.S3;
using Amazon.S3.Model;
using VellevanX.Core.Utility;

namespace VellevanX.Core.Helpers
{
    /// <summary>
    /// Fetches files from one S3 bucket, at the endpoint and with the keys that the pilot file names
    /// (S3ServiceURL, S3AccessKey, S3SecretKey).
    /// </summary>
    public class S3Helper
    {
        private readonly string bucketName;

        /// <param name="cacheResults">whether fetched files are to be kept for later calls; no caller asks for it</param>
        public S3Helper(string bucketName, bool cacheResults)
        {
            this.bucketName = bucketName;
        }

        /// <summary>
        /// The helper for the bucket that the renderer writes its pictures into (the pilot file's rendererBucket).
        /// </summary>
        public static S3Helper GetS3HelperForRendererBucket(bool cacheResults)
        {
            return new S3Helper(Pilot.Access["rendererBucket"], cacheResults);
        }

        /// <summary>
        /// Writes the object stored under key into localFile, trying up to tries times, each try given
        /// timeoutSeconds. False when the bucket doesn't hold the key or no try succeeded.
        /// </summary>
        public bool GetFileFromS3(string key, string localFile, int tries, double timeoutSeconds)
        {
            var config = new AmazonS3Config
            {
                ServiceURL = Pilot.Access["S3ServiceURL"],
                ForcePathStyle = true,
                Timeout = TimeSpan.FromSeconds(timeoutSeconds),
                MaxErrorRetry = 0
            };
            using (var client = new AmazonS3Client(Pilot.Access["S3AccessKey"], Pilot.Access["S3SecretKey"], config))
            {
                for (int i = 0; i < tries; i++)
                {
                    try
                    {
                        using (GetObjectResponse response = client.GetObject(bucketName, key))
                        {
                            response.WriteResponseStreamToFile(localFile);
                        }
                        return true;
                    }
                    catch (AmazonS3Exception ex) when (ex.StatusCode == HttpStatusCode.NotFound)
                    {
                        return false;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return false;
        }
    }
}
