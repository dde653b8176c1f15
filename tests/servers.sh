#!/usr/bin/env bash
# Installs and starts the mail servers the tests use, on this machine only. Dovecot: IMAP on 127.0.0.1:10143
# (plain) and 10993 (TLS), SMTP submission with login on 10587 (plain) and 10465 (TLS), relayed to OpenSMTPD on
# 10025, which delivers into Dovecot over LMTP. Test user: test / test, address test@drarinix.test. The TLS
# certificate is made here for 127.0.0.1 and added to the machine's trusted certificates. The pids of the servers it
# starts are kept in its base folder ($base/pids, with each one's config); a new run stops those, and no other.
set -euo pipefail
if ! command -v smtpd >/dev/null || [ ! -x /usr/lib/dovecot/submission ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq dovecot-imapd dovecot-lmtpd dovecot-submissiond opensmtpd openssl ca-certificates >/dev/null
fi
base=/tmp/drarinix-mail
if [ -f "$base/pids" ]; then
  while read -r pid conf; do
    # Still the server started here (its command names this config), not a later process with the same pid.
    if tr '\0' ' ' < "/proc/$pid/cmdline" 2>/dev/null | grep -qF -- "$conf"; then
      kill "$pid"
      while kill -0 "$pid" 2>/dev/null; do sleep 0.2; done
    fi
  done < "$base/pids"
fi
rm -rf "$base"; mkdir -p "$base/run" "$base/mail"
chmod 755 "$base" "$base/mail"
echo "test:{PLAIN}test:$(id -u mail):$(id -g mail)::$base/mail/test" > "$base/users"
chown mail:mail "$base/mail"
cert=/usr/local/share/ca-certificates/drarinix-test.crt
if [ ! -f "$cert" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=127.0.0.1 -addext subjectAltName=IP:127.0.0.1 \
    -keyout /etc/ssl/private/drarinix-test.key -out "$cert" 2>/dev/null
  update-ca-certificates >/dev/null 2>&1
fi
cat > "$base/dovecot.conf" <<CONF
protocols = imap lmtp submission
listen = 127.0.0.1
base_dir = $base/run
state_dir = $base/run
log_path = $base/dovecot.log
ssl = yes
ssl_cert = <$cert
ssl_key = </etc/ssl/private/drarinix-test.key
hostname = drarinix.test
submission_relay_host = 127.0.0.1
submission_relay_port = 10025
submission_relay_trusted = yes
disable_plaintext_auth = no
auth_mechanisms = plain login
auth_username_format = %Ln
first_valid_uid = 1
first_valid_gid = 1
mail_location = maildir:~/Maildir
# Every test class starts the program anew in one process, each start with its own connections for the one test user.
protocol imap {
  mail_max_userip_connections = 100
}
passdb {
  driver = passwd-file
  args = $base/users
}
userdb {
  driver = passwd-file
  args = $base/users
}
service imap-login {
  inet_listener imap {
    address = 127.0.0.1
    port = 10143
  }
  inet_listener imaps {
    address = 127.0.0.1
    port = 10993
    ssl = yes
  }
}
service submission-login {
  inet_listener submission {
    address = 127.0.0.1
    port = 10587
  }
  inet_listener submissions {
    address = 127.0.0.1
    port = 10465
    ssl = yes
  }
}
service lmtp {
  unix_listener lmtp {
    mode = 0666
  }
}
namespace inbox {
  inbox = yes
  mailbox Sent {
    special_use = \Sent
    auto = subscribe
  }
  mailbox Drafts {
    special_use = \Drafts
    auto = subscribe
  }
  mailbox Trash {
    special_use = \Trash
    auto = subscribe
  }
}
CONF
dovecot -c "$base/dovecot.conf"
for i in $(seq 50); do [ -s "$base/run/master.pid" ] && break; sleep 0.2; done
echo "$(cat "$base/run/master.pid") $base/dovecot.conf" > "$base/pids"
cat > "$base/smtpd.conf" <<CONF
listen on 127.0.0.1 port 10025
table vusers file:$base/vusers
action "deliver" lmtp "$base/run/lmtp" rcpt-to virtual <vusers>
match from any for any action "deliver"
CONF
echo "@ mail" > "$base/vusers"
chmod 644 "$base/smtpd.conf" "$base/vusers"
# In the foreground (-F, logging to syslog), in a session of its own, so that $! is its pid.
setsid smtpd -F -f "$base/smtpd.conf" </dev/null >/dev/null 2>&1 &
smtpd_pid=$!
echo "$smtpd_pid $base/smtpd.conf" >> "$base/pids"
for port in 10143 10025; do
  for i in $(seq 20); do (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.5; done
done
kill -0 "$smtpd_pid" 2>/dev/null || echo "servers: smtpd did not start" >&2
