#!/usr/bin/env python3
"""Stand-in for the servers the library talks to, for tests and the example on this machine.

An HTTP proxy on 127.0.0.1 that answers CONNECT for the hosts below and, inside the TLS tunnel,
serves them itself with a self-signed certificate that it makes at start:
- the commerce cloud API servers (gateway token, users, subscriptions, plans, API tokens and
  geocoding), computed from data.json and from what happened in this run;
- a plain stand-in for the sign-in service (login form, OAuth2 token endpoint, logout and sign-up
  pages).

Usage: server.py FOLDER. Writes FOLDER/cert.pem and FOLDER/key.pem, then its port to FOLDER/port.
"""
import base64
import calendar
import hashlib
import hmac
import html
import json
import os
import re
import secrets
import ssl
import subprocess
import sys
import threading
import time
from datetime import datetime, timezone
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlencode, urlsplit

API_HOSTS = {"api.geo-services.example", "api-qa.geo-services.example"}
IDP_HOST, LOGIN_HOST, SIGNUP_HOST = "idp.vendor.example", "login.vendor.example", "signup.vendor.example"
HOSTS = API_HOSTS | {IDP_HOST, LOGIN_HOST, SIGNUP_HOST}
OUT_OF_CREDITS = "PB-APIM-ERR-0404"

with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "data.json")) as f:
    DATA = json.load(f)
CLIENT = DATA["client"]
USERS = {u["id"]: u for u in DATA["users"]}
SUBSCRIPTIONS = DATA["subscriptions"]
PLANS = DATA["plans"]

LOCK = threading.Lock()
SIGNING_KEY = secrets.token_bytes(32)
CODES = {}  # one-time authorization code -> (user, redirect_uri)
REFRESH_TOKENS = {u["refreshToken"]: u for u in DATA["users"]}
ACCESS_TOKENS = {}  # sign-in access token -> user
GATEWAY_TOKENS = {}  # gateway token -> user
API_TOKENS = {}  # API token -> subscription id
USED = {sub_id: 0 for sub_id in SUBSCRIPTIONS}  # points used this run
CALLS = {sub_id: 0 for sub_id in SUBSCRIPTIONS}


def b64url(data):
    return base64.urlsafe_b64encode(data).rstrip(b"=").decode()


def make_jwt(user):
    now = int(time.time())
    header = b64url(json.dumps({"alg": "HS256", "typ": "JWT"}).encode())
    payload = b64url(json.dumps({"iss": "https://" + IDP_HOST, "sub": user["email"], "uid": user["id"],
                                 "iat": now, "exp": now + 3600, "jti": secrets.token_hex(8)}).encode())
    signature = hmac.new(SIGNING_KEY, f"{header}.{payload}".encode(), hashlib.sha256).digest()
    return f"{header}.{payload}.{b64url(signature)}"


def month_start(year, month):
    return datetime(year + (month - 1) // 12, (month - 1) % 12 + 1, 1, tzinfo=timezone.utc)


def normalize(address):
    return " ".join(re.sub(r"[^0-9a-z ]", " ", address.lower()).split())


def geocode(address):
    query = normalize(address.get("mainAddressLine", ""))
    country = address.get("country")
    matches = [g for g in DATA["gazetteer"] if query and normalize(g["address"]).startswith(query)
               and (not country or country == g["country"])]
    return {"status": "OK" if matches else "NO_MATCH", "totalMatches": len(matches),
            "candidates": [{"formattedAddress": g["address"], "country": g["country"],
                            "geometry": {"type": "Point", "coordinates": [g["lon"], g["lat"]]}} for g in matches]}


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def log_message(self, *args):
        pass

    def do_CONNECT(self):
        host = self.path.rsplit(":", 1)[0]
        if host not in HOSTS:
            return self.errors(403, "PROXY-403", f"{host} is not served here")
        self.send_response(200)
        self.end_headers()
        try:
            self.connection = self.server.tls.wrap_socket(self.connection, server_side=True)
        except (ssl.SSLError, OSError):
            self.close_connection = True
            return
        self.rfile = self.connection.makefile("rb")
        self.wfile = self.connection.makefile("wb")
        self.close_connection = False

    def do_GET(self):
        self.route("GET")

    def do_POST(self):
        self.route("POST")

    # Answers

    def reply(self, status, body, content_type="application/json", headers=()):
        data = body.encode() if isinstance(body, str) else json.dumps(body).encode()
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(data)))
        for name, value in headers:
            self.send_header(name, value)
        self.end_headers()
        self.wfile.write(data)

    def errors(self, status, code, description):
        self.reply(status, {"errors": [{"errorCode": code, "errorDescription": description}]})

    def page(self, status, title, body):
        self.reply(status, f"<!DOCTYPE html><html><head><title>{title}</title></head><body><h1>{title}</h1>{body}</body></html>",
                   "text/html; charset=utf-8")

    # Requests

    def form(self):
        return {k: v[0] for k, v in parse_qs(self.body).items()}

    def basic(self):
        auth = self.headers.get("Authorization", "")
        if not auth.startswith("Basic "):
            return None
        user, _, password = base64.b64decode(auth[6:]).decode().partition(":")
        return user, password

    def bearer(self, tokens):
        auth = self.headers.get("Authorization", "")
        with LOCK:
            return tokens.get(auth[7:]) if auth.startswith("Bearer ") else None

    def route(self, method):
        # Read whole before any answer, so the next request on this connection starts clean.
        self.body = self.rfile.read(int(self.headers.get("Content-Length") or 0)).decode()
        url = urlsplit(self.path)
        host = (self.headers.get("Host") or "").split(":")[0]
        path = url.path
        if host == LOGIN_HOST and path == "/teltatro":
            return self.login(method, url.query)
        if host == LOGIN_HOST and path == "/services/v1/logout" and method == "GET":
            return self.page(200, "Signed out", "<p>You are signed out.</p>")
        if host == SIGNUP_HOST and path == "/signup/product" and method == "GET":
            return self.page(200, "Sign up", "<p>Sign-up is not served by this stand-in.</p>")
        if host == IDP_HOST and method == "POST" and re.fullmatch(r"/oauth2/[^/]+/v1/token", path):
            return self.sign_in_token(path.split("/")[2])
        if host in API_HOSTS:
            if method == "POST" and path == "/tokenServices/oauth2/token":
                return self.gateway_token()
            if method == "POST" and path == "/oauth/token":
                return self.api_token()
            if path.startswith("/saase2e/v3/") and method == "GET":
                return self.saas(path[len("/saase2e/v3"):])
            m = re.fullmatch(r"/location-intelligence/geocode-service/v1/transient/(basic|premium)/geocode", path)
            if m and method == "POST":
                return self.geocode(m.group(1))
        self.errors(404, "NOT-FOUND", f"{method} {path} is not served here")

    # Sign-in service

    def login(self, method, query):
        message = ""
        if method == "POST":
            fields = self.form()
            target = parse_qs(query).get("TargetResource", [""])[0]
            authorize = {k: v[0] for k, v in parse_qs(urlsplit(target).query).items()}
            user = next((u for u in USERS.values() if u["username"] == fields.get("username")), None)
            if authorize.get("client_id") != CLIENT["clientId"] or not authorize.get("redirect_uri"):
                return self.page(400, "Sign in", "<p>Unknown client or redirect.</p>")
            if user and hmac.compare_digest(user["password"], fields.get("password", "")):
                code = secrets.token_urlsafe(24)
                with LOCK:
                    CODES[code] = (user, authorize["redirect_uri"])
                location = authorize["redirect_uri"] + "?" + urlencode({"code": code, "state": authorize.get("state", "")})
                return self.reply(302, "", "text/plain", [("Location", location)])
            message = "<p>Wrong name or password.</p>"
        self.page(401 if message else 200, "Sign in",
                  f'{message}<form method="post" action="/teltatro?{html.escape(query)}">'
                  '<input name="username"><input name="password" type="password"><button>Sign in</button></form>')

    def sign_in_token(self, server_id):
        if server_id != CLIENT["authorizationServerId"]:
            return self.reply(404, {"error": "not_found"})
        if self.basic() != (CLIENT["clientId"], CLIENT["secret"]):
            return self.reply(401, {"error": "invalid_client"})
        fields = self.form()
        with LOCK:
            if fields.get("grant_type") == "authorization_code":
                user, redirect_uri = CODES.pop(fields.get("code"), (None, None))
                if redirect_uri != fields.get("redirect_uri"):
                    user = None
                refresh_token = secrets.token_urlsafe(24)
            elif fields.get("grant_type") == "refresh_token":
                refresh_token = fields.get("refresh_token")
                user = REFRESH_TOKENS.get(refresh_token)
            else:
                user = None
            if user is None:
                return self.reply(400, {"error": "invalid_grant", "error_description": "The code or refresh token is invalid."})
            REFRESH_TOKENS[refresh_token] = user
            access_token = make_jwt(user)
            ACCESS_TOKENS[access_token] = user
        self.reply(200, {"access_token": access_token, "token_type": "Bearer", "expires_in": 3600,
                         "scope": "openid offline_access", "refresh_token": refresh_token, "id_token": make_jwt(user)})

    # API servers

    def gateway_token(self):
        fields = self.form()
        with LOCK:
            user = ACCESS_TOKENS.get(fields.get("assertion"))
            if fields.get("grant_type") != "urn:ietf:params:oauth:grant-type:jwt-bearer" or user is None:
                return self.errors(401, "SAAS-ERR-401", "The assertion is not a live sign-in token.")
            token = secrets.token_urlsafe(24)
            GATEWAY_TOKENS[token] = user
        self.reply(200, {"access_token": token, "tokenType": "Bearer", "issuedAt": str(int(time.time() * 1000)),
                         "expiresIn": 3599, "clientID": CLIENT["clientId"], "org": "commerce-cloud"})

    def saas(self, path):
        user = self.bearer(GATEWAY_TOKENS)
        if user is None:
            return self.errors(401, "SAAS-ERR-401", "A gateway token is required.")
        m = re.fullmatch(r"/userServices/users/([^/]*)/info", path)
        if m:
            if m.group(1) != user["id"]:
                return self.errors(404, "SAAS-ERR-404", "User not found.")
            return self.reply(200, self.user_info(user))
        m = re.fullmatch(r"/apimPlatformServices/subscriptions/([^/]+)/apimPlatform(/live/stats)?", path)
        if m:
            sub_id = m.group(1)
            if sub_id not in SUBSCRIPTIONS:
                return self.errors(404, "SAAS-ERR-404", "Subscription not found.")
            if sub_id not in user["subscriptions"]:
                return self.errors(403, "SAAS-ERR-403", "The subscription belongs to another user.")
            return self.reply(200, self.stats(sub_id) if m.group(2) else self.details(sub_id))
        m = re.fullmatch(r"/productServices/plans/([^/]+)", path)
        if m and m.group(1) in PLANS:
            return self.reply(200, dict(PLANS[m.group(1)], planId=m.group(1)))
        self.errors(404, "SAAS-ERR-404", "Not found.")

    @staticmethod
    def user_info(user):
        memberships = [{"subscription": {"subscriptionId": sub_id, "productId": sub["productId"], "country": "USA",
                                         "status": sub["status"],
                                         "apimPlatform": {"liveSubscriptionId": sub["liveSubscriptionId"]},
                                         "subscriptionParams": {}, "plans": [{"pbPlanId": p} for p in sub["plans"]],
                                         "paymentInfo": {}},
                        "membershipData": {"membershipStatus": "ACTIVE", "roles": ["SubscriptionAdmin"], "membershipParams": {}}}
                       for sub_id, sub in ((s, SUBSCRIPTIONS[s]) for s in user["subscriptions"])]
        return {"user": {"username": user["username"], "firstName": user["firstName"], "lastName": user["lastName"],
                         "displayName": f'{user["firstName"]} {user["lastName"]}', "email": user["email"],
                         "idpAccountId": user["id"], "status": "ACTIVE", "id": user["id"]},
                "entitlements": {"paymentKeys": [], "yourAccountRoles": [], "subscriptionMemberships": memberships}}

    @staticmethod
    def stats(sub_id):
        now = datetime.now(timezone.utc)
        with LOCK:
            used, calls = USED[sub_id], CALLS[sub_id]
        return {"quota": SUBSCRIPTIONS[sub_id]["quota"], "quotaPeriod": "Billing Period", "totalPointsUsed": used,
                "totalCallCount": calls, "fromDate": calendar.timegm(month_start(now.year, now.month).timetuple()),
                "toDate": int(now.timestamp()),
                "usageDetails": [{"productName": "Geocode", "productId": "geocode", "billableUsage": 0, "pointsUsage": used}]}

    @staticmethod
    def details(sub_id):
        sub = SUBSCRIPTIONS[sub_id]
        now = datetime.now(timezone.utc)
        app = sub["application"]
        return {"apimSubscriptions": [{
            "productId": sub["productId"], "isSandboxSubscription": False, "apimSubscriptionId": sub["liveSubscriptionId"],
            "apimPackageId": "package-" + sub["productId"].lower(), "startDate": sub["startDate"], "endDate": sub["endDate"],
            "nextQuotaPeriodStartDate": int(month_start(now.year, now.month + 1).timestamp() * 1000),
            "subscriptionState": sub["status"], "ratePlanDetail": dict(sub["ratePlan"], quota=sub["quota"]),
            "defaultApplication": {"applicationId": app["applicationId"],
                                   "credentials": [{"clientId": app["clientId"], "secret": app["secret"]}] if "clientId" in app else []},
            "attributes": []}]}

    def api_token(self):
        key = self.basic()
        fields = self.form()
        sub_id = next((s for s, sub in SUBSCRIPTIONS.items()
                       if key == (sub["application"].get("clientId"), sub["application"].get("secret"))), None)
        if sub_id is None or fields.get("grant_type") != "client_credentials":
            return self.errors(401, "APIM-ERR-401", "Invalid API key or secret.")
        token = secrets.token_urlsafe(24)
        with LOCK:
            API_TOKENS[token] = sub_id
        self.reply(200, {"access_token": token, "tokenType": "BearerToken", "issuedAt": str(int(time.time() * 1000)),
                         "expiresIn": "35999", "clientID": key[0], "org": "commerce-cloud"})

    def geocode(self, level):
        sub_id = self.bearer(API_TOKENS)
        if sub_id is None:
            return self.errors(401, "APIM-ERR-401", "An API token is required.")
        try:
            addresses = json.loads(self.body)["addresses"]
        except (ValueError, KeyError, TypeError):
            return self.errors(400, "GEO-ERR-400", "The body needs a list of addresses.")
        cost = DATA["credits"][level] * len(addresses)
        with LOCK:
            if USED[sub_id] + cost > SUBSCRIPTIONS[sub_id]["quota"]:
                return self.errors(403, OUT_OF_CREDITS, "The subscription has used all of its credits for this period.")
            USED[sub_id] += cost
            CALLS[sub_id] += 1
        self.reply(200, {"responses": [geocode(a) for a in addresses]})


def main():
    folder = sys.argv[1]
    cert, key = os.path.join(folder, "cert.pem"), os.path.join(folder, "key.pem")
    subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "2", "-subj", "/CN=stand-in",
                    "-addext", "subjectAltName=" + ",".join("DNS:" + h for h in sorted(HOSTS)),
                    "-keyout", key, "-out", cert], check=True, capture_output=True)
    server = ThreadingHTTPServer(("127.0.0.1", 0), Handler)
    server.daemon_threads = True
    server.tls = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    server.tls.load_cert_chain(cert, key)
    with open(os.path.join(folder, "port"), "w") as f:
        f.write(str(server.server_address[1]))
    server.serve_forever()


if __name__ == "__main__":
    main()
