#!/usr/bin/env python3
"""Stand-in for the multifunction device's OpenAPI SOAP service: not a device.

It answers the operations OpenApiSDK sends (GetWsdl, GetConflictInfo,
GetOpenApiVersion, GetAuthCapability, GetDevicePermanentSetting, Login,
ConfirmTrack, ConfirmConnect, Logout, Disconnect) from a JSON configuration,
for the tests and the example.  Python 3 standard library only; --ssl makes a
self-signed certificate with the openssl command in a temp folder.

    python3 stubs/device/device.py --port 8080 [--ssl] [--config FILE]

--timeout-scale shortens AuthKey lifetimes (seconds per unit of Login TimeOut).
"""
import argparse
import html
import io
import itertools
import json
import os
import secrets
import ssl
import subprocess
import tempfile
import time
import zipfile
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

SOAP = "http://schemas.xmlsoap.org/soap/envelope/"
OPENAPI = "urn:DRADEVIO:OpenApi"
WSDL = "http://schemas.xmlsoap.org/wsdl/"


class Fault(Exception):
    """An OpenAPI error: its text is the fault's ErrorDetails."""


def to_xml(tag, value):
    if isinstance(value, list):
        return "".join(to_xml(tag, v) for v in value)
    if isinstance(value, dict):
        inner = "".join(to_xml(k, v) for k, v in value.items())
    elif isinstance(value, bool):
        inner = "true" if value else "false"
    else:
        inner = html.escape(str(value))
    return f"<{tag}>{inner}</{tag}>"


def text(elem, path):
    """Text of the element at a dotted path of local names under elem, or ''."""
    for name in path.split("."):
        if elem is None:
            return ""
        elem = next((c for c in elem if c.tag.split("}")[-1] == name), None)
    return "" if elem is None else (elem.text or "")


def envelope(body):
    return f'<soap:Envelope xmlns:soap="{SOAP}"><soap:Body>{body}</soap:Body></soap:Envelope>'


class Device:
    def __init__(self, config, scale):
        self.cfg = config
        self.scale = scale
        self.keys = {}  # AuthKey -> [expiry, lifetime in seconds]
        self.ids = itertools.count(1)

    def file(self, file_name, inner_name, content):
        buf = io.BytesIO()
        with zipfile.ZipFile(buf, "w") as z:
            z.writestr(inner_name, content)
        cid = f"{next(self.ids)}.zip"
        return {"FileName": file_name, "theSignedForm": "cid:" + cid}, {cid: buf.getvalue()}

    def check_key(self, key):
        if key not in self.keys or self.keys[key][0] < time.time():
            self.keys.pop(key, None)
            raise Fault("AuthNotFoundAuthKey")

    def login(self, user_type, name, password):
        for user in self.cfg["users"]:
            if user["type"] == user_type and (user_type != "User" or user["name"] == name):
                if user_type != "Public" and user["password"] != password:
                    raise Fault("AuthIllegalPassword")
                return
        raise Fault("AuthIllegalAccount")

    def confirm_track(self, name, password):
        for track in self.cfg["tracks"]:
            if name and track["name"] == name or not name and track["password"] == password:
                if track["password"] != password:
                    raise Fault("AuthIllegalTrackPassword")
                return track["id"]
        raise Fault("AuthIllegalTrackName" if name else "AuthIllegalTrackPassword")

    def call(self, op, header, req):
        """(result, attachments) of one operation; raises Fault."""
        cfg = self.cfg
        if op == "GetWsdl":
            ops = "".join(f'<operation name="{o}"/>' for o in cfg["operations"])
            wsdl = f'<definitions xmlns="{WSDL}"><portType name="OpenApi">{ops}</portType></definitions>'
            return self.file("OpenApi.zip", "OpenApi.wsdl", wsdl)
        if op == "GetConflictInfo":
            return self.file("Conflict.zip", "Conflict.xml", cfg["conflict"])
        if op == "GetOpenApiVersion":
            versions = [{"OpenApiVersion": {
                "ProtocolVersion": {"Major": v["Major"], "Minor": v["Minor"]},
                "ImplementVersion": {"Core": v["Core"], "DeviceCustomize": v["DeviceCustomize"]}}}
                for v in cfg["versions"]]
            return {"SupportVersionList": {"ArraySize": len(versions), "SupportVersion": versions}}, {}
        if op == "GetAuthCapability":
            return {"AuthCapability": cfg["auth_capability"]}, {}
        if op == "GetDevicePermanentSetting":
            if text(req, "RequestItem") != "Authentication":
                raise Fault("IllegalRequestItem")
            return {"AuthSetting": cfg["authentication"]}, {}
        if op == "Login":
            self.login(*(text(header, "OperatorInfo." + n) for n in ("UserType", "UserName", "Password")))
            key = secrets.token_hex(16)
            lifetime = int(text(req, "TimeOut")) * self.scale
            self.keys[key] = [time.time() + lifetime, lifetime]
            return {"AuthKey": key}, {}
        if op == "Disconnect":
            return {}, {}
        key = text(header, "AuthKey")
        self.check_key(key)
        if op == "ConfirmTrack":
            return {"TrackID": self.confirm_track(text(req, "TrackName"), text(req, "Password"))}, {}
        if op == "ConfirmConnect":
            self.keys[key][0] = time.time() + self.keys[key][1]
        elif op == "Logout":
            del self.keys[key]
        return {}, {}


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers["Content-Length"]))
        files = {}
        try:
            env = ET.fromstring(body)
            req, header = env.find(f"{{{SOAP}}}Body")[0], env.find(f"{{{SOAP}}}Header")
            op = req.tag.split("}")[-1]
            result, files = self.server.device.call(op, header, req)
            status = 200
            xml = envelope(f'<{op}Response xmlns="{OPENAPI}">'
                           + "".join(to_xml(k, v) for k, v in result.items()) + f"</{op}Response>")
        except Fault as fault:
            status = 500
            xml = envelope(f"<soap:Fault><faultcode>soap:Server</faultcode><faultstring>{fault}</faultstring>"
                           f"<detail><ErrorDetails>{fault}</ErrorDetails></detail></soap:Fault>")
        payload = xml.encode()
        content_type = "text/xml; charset=utf-8"
        if files:
            boundary = "MIME_" + secrets.token_hex(8)
            parts = [b"Content-Type: text/xml; charset=utf-8\r\n\r\n" + payload]
            parts += [f"Content-Type: application/zip\r\nContent-ID: <{cid}>\r\n\r\n".encode() + data
                      for cid, data in files.items()]
            payload = b"".join(b"--" + boundary.encode() + b"\r\n" + p + b"\r\n" for p in parts)
            payload += b"--" + boundary.encode() + b"--\r\n"
            content_type = f'multipart/related; type="text/xml"; boundary="{boundary}"'
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(payload)))
        self.end_headers()
        self.wfile.write(payload)

    def log_message(self, *args):
        pass


def main():
    parser = argparse.ArgumentParser(description="Stand-in for the device's OpenAPI SOAP service")
    parser.add_argument("--port", type=int, default=8080, help="0 picks a free port")
    parser.add_argument("--config", default=os.path.join(os.path.dirname(os.path.abspath(__file__)), "device.json"))
    parser.add_argument("--ssl", action="store_true")
    parser.add_argument("--timeout-scale", type=float, default=1.0)
    args = parser.parse_args()
    with open(args.config, encoding="utf-8") as f:
        config = json.load(f)
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    server.device = Device(config, args.timeout_scale)
    if args.ssl:
        folder = tempfile.mkdtemp()
        cert, key = os.path.join(folder, "cert.pem"), os.path.join(folder, "key.pem")
        subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "30",
                        "-subj", "/CN=OpenApi device stand-in", "-keyout", key, "-out", cert],
                       check=True, capture_output=True)
        context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
        context.load_cert_chain(cert, key)
        server.socket = context.wrap_socket(server.socket, server_side=True)
    scheme = "https" if args.ssl else "http"
    print(f"device stand-in listening on {scheme}://127.0.0.1:{server.server_port}", flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
